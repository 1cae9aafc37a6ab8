/*
 * Carries two string identifiers, ArrayGuid and ItemGuid, on top of the exported element data
 * inherited from ElementModel.
 */
using System.Xml.Serialization;
using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 集合循环组件导出模型
  /// </summary>
  public class ForeachModel : ElementModel
  {
    #region Public Properties

    public string ArrayGuid { get; set; }

    public string ItemGuid { get; set; }
    #endregion
  }
}
