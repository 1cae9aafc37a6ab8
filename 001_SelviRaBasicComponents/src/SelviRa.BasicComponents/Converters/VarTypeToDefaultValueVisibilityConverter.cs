/*
 * Picks the visibility of the simple or complex default-value editor for a variable from its type
 * and, for arrays, its item type. The binding supplies the VariableType first and the
 * ArrayItemType second. The converter parameter "Simple" or "Complex" says which editor is being
 * asked about. Only the forward direction is supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SelviRa.Model.Enums;

namespace SelviRa.BasicComponents.Converters
{
  /// <inheritdoc />
  /// <summary>
  /// 变量类型与默认值显示方式转换器
  /// </summary>
  internal class VarTypeToDefaultValueVisibilityConverter : IMultiValueConverter
  {
    public static VarTypeToDefaultValueVisibilityConverter Instance { get; set; } = new VarTypeToDefaultValueVisibilityConverter();

    /// <inheritdoc />
    /// <summary>
    /// 对值进行转换
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Unboxing throws if values[0] is null or not a VariableType; values[1] is read only for
      // arrays.
      var variableType = (VariableType) values[0];
      #region 数组类型处理（简单默认值编辑项显示/复杂默认值编辑项显示）

      if (variableType == VariableType.Array)
      {
        // Example: an Array of Object items hides the Simple editor and shows the Complex one;
        // other item types do the reverse.
        if (parameter?.ToString() == "Simple" && (ArrayItemType) values[1] != ArrayItemType.Object)
          return Visibility.Visible;
        if (parameter?.ToString() == "Complex" && (ArrayItemType) values[1] == ArrayItemType.Object)
          return Visibility.Visible;
        return Visibility.Collapsed;
      }

      #endregion
      #region 非列表类型处理（简单默认值编辑项显示/复杂默认值编辑项显示）

      if (parameter?.ToString() == "Simple")
      {
        // StructureDefine, Function and Dictionary fall through to Collapsed for both parameters,
        // so neither editor appears for them.
        switch (variableType)
        {
          case VariableType.Object:
          case VariableType.StructureDefine:
          case VariableType.Function:
          case VariableType.Dictionary:
            return Visibility.Collapsed;
          default:
            return Visibility.Visible;
        }
      }

      if (parameter?.ToString() == "Complex")
      {
        if (variableType == VariableType.Object)
          return Visibility.Visible;
        return Visibility.Collapsed;
      }

      #endregion


      // Any parameter other than "Simple" or "Complex", including null, leaves the editor visible.
      return Visibility.Visible;
    }

    /// <inheritdoc />
    /// <summary>
    /// 对值进行反向转换
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
