/*
 * Carries a structure's name and its member definitions, as a VariableInfoModel list, on top of
 * the inherited element export data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 结构体定义组件导出模型
  /// </summary>
  public class StructureDefinitionModel : ElementModel
  {
    #region Public Properties

    public string StructureName { get; set; }

    public List<VariableInfoModel> MemberDefines { get; set; }

    #endregion
  }
}
