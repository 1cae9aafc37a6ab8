using System.Collections.Generic;
using System.Xml.Serialization;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
// ReSharper disable HeuristicUnreachableCode
#pragma warning disable 162

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <summary>
  /// CaseItem
  /// </summary>
  public class CaseModel
  {
    #region Public Properties
    public string Guid { get; set; }
    /// <summary>
    /// Case值
    /// </summary>
    public string CaseValue { get; set; }

    /// <summary>
    /// 索引
    /// </summary>
    public int Index { get; set; }
    /// <summary>
    /// 是否默认Case
    /// </summary>
    public bool IsDefault { get; set; }

    public string Tag { get; set; }
    #endregion
  }
  /// <inheritdoc />
  /// <summary>
  /// Switch-Case组件导出模型
  /// </summary>
  public class SwitchModel : ElementModel
  {
    #region Public Properties

    /// <summary>
    /// 绑定变量
    /// </summary>
    public string BindingVariableGuid { get; set; }

    public List<CaseModel> CaseList { get; set; }
    #endregion
  }
}
