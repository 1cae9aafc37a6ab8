using System.Xml.Serialization;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// Python代码组件导出模型
  /// </summary>
  public class PythonCodeModel : ElementModel
  {
    #region Public Properties
    /// <summary>
    /// 代码内容
    /// </summary>
    public string CodeData { get; set; }
    #endregion
  }
}
