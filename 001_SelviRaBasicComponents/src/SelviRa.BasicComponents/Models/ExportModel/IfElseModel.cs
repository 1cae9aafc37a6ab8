/*
 * Adds a list of CaseModel entries to the inherited element export data, using the same case type
 * as the switch export model.
 */
using System.Collections.Generic;
using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// If-Else组件导出模型
  /// </summary>
  public class IfElseModel : ElementModel
  {
    #region Public Properties
    public List<CaseModel> CaseList { get; set; }
    #endregion
  }
}
