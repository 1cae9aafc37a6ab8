using System.Xml.Serialization;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 变量组件导出模型
  /// </summary>
  public class VariableModel : ElementModel
  {
    #region Public Properties
    /// <summary>
    /// 实体定义唯一标识
    /// </summary>
    public string ObjectDefineGuid { get; set; }
    /// <summary>
    /// 值类型更改后的默认值
    /// </summary>
    public string VariableValue { get; set; }
    /// <summary>
    /// 变量类型
    /// </summary>
    public VariableType VariableType { get; set; }
    /// <summary>
    /// 数组项类型
    /// </summary>
    public VariableType ArrayItemType { get; set; }
    /// <summary>
    /// 变量定义区域
    /// </summary>
    public ComponentRegion Region { get; set; }
    #endregion
  }
}
