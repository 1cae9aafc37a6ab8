/*
 * Adds a single ArrayGuid string identifier to the inherited element export data and carries
 * nothing else.
 */
using System.Xml.Serialization;
using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// Do-While循环组件导出模型
  /// </summary>
  public class LoopModel : ElementModel
  {
    #region Public Properties
    public string ArrayGuid { get; set; }

    #endregion
  }
}
