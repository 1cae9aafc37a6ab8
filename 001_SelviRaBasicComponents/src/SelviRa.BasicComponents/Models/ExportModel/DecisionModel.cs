using SelviRa.Model.ExportModel;
// ReSharper disable RedundantUsingDirective
using System.Xml.Serialization;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 判断组件导出模型
  /// </summary>
  public class DecisionModel : ElementModel
  {
    #region Public Properties
    /// <summary>
    /// 条件表达式-表达式树序列化数据（在具体组件中处理）
    /// </summary>
    public string ConditionContent { get; set; }
    #endregion
  }
}
