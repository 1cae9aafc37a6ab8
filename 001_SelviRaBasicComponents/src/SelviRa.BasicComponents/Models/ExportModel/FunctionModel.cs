using System.Collections.Generic;
using System.Xml.Serialization;
using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 函数入口组件导出模型
  /// </summary>
  public class FunctionModel : ElementModel
  {
    #region Public Properties

    /// <summary>
    /// 输出定义
    /// </summary>
    public ParameterModel OutputParameter { get; set; }
    /// <summary>
    /// 内部定义
    /// </summary>
    public List<ParameterModel> MemberDefines { get; set; }
    #endregion
  }
}
