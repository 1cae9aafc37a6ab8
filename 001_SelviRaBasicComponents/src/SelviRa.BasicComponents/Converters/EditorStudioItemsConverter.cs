/*
 * Converts an editor studio view model into the list of items a designer selector binds to. With
 * no converter parameter it returns the variables. Otherwise it returns the editor items whose
 * Type equals the parameter's string form, as Guid and name pairs. One shared instance is exposed
 * for bindings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.ViewMdoels;

namespace SelviRa.BasicComponents.Converters
{
  /// <inheritdoc />
  /// <summary>
  /// 设计器中可选的项转换器：无参数时为全部变量，参数为组件类型时为该类型的组件（ComponentInfoModel）
  /// </summary>
  internal class EditorStudioItemsConverter : IValueConverter
  {
    public static EditorStudioItemsConverter Instance { get; set; } = new EditorStudioItemsConverter();

    /// <inheritdoc />
    /// <summary>
    /// 对值进行转换
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The bound value must be an EditorStudioViewModel; any other type makes the cast throw.
      var editorStudio = (EditorStudioViewModel) value;
      // A null parameter selects the variable list, with both GetVariables flags set to true.
      if (parameter == null)
        return editorStudio.GetVariables(true, true);
      // Example: parameter "X" keeps only items whose Type is exactly "X" and copies each
      // DisplayName into Name.
      return editorStudio.TotalEditorItems.Where(x => x.Type == parameter.ToString())
        .Select(x => new ComponentInfoModel { Guid = x.Guid, Name = x.DisplayName }).ToList();
    }

    /// <inheritdoc />
    /// <summary>
    /// 对值进行反向转换
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Only one-way conversion is supported.
      throw new NotSupportedException();
    }
  }
}
