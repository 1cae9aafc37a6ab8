using System.Xml.Serialization;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <summary>
  /// 参数基础导出模型（无变量类型、实体唯一标识）
  /// </summary>
  public class ParameterBaseModel
  {
    #region Public Properties
    /// <summary>
    /// 参数Guid（用于链接变量与定义关系）
    /// </summary>
    public string Guid { get; set; }

    /// <summary>
    /// 参数名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 实体定义唯一标识
    /// </summary>
    public virtual string ObjectDefineGuid { get; set; }
    #endregion
  }
}
