using System.Collections.Generic;
using System.Xml.Serialization;
using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 函数单元调用组件 导出模型
  /// </summary>
  public class FunctionCallModel : ElementModel
  {
    #region Public Properties
    /// <summary>
    /// 函数单元组件唯一标识
    /// </summary>
    public string CorrelationFunctionGuid { get; set; }
    /// <summary>
    /// 参数列表
    /// </summary>
    public List<ParameterBaseModel> ParameterList { get; set; }
    /// <summary>
    /// 输出变量
    /// </summary>
    public string OutputGuid { get; set; }

    #endregion
  }
}
