/*
 * Adds the sleep duration, kept as a string, to the inherited element export data, so no unit or
 * range is checked here.
 */
using System.Xml.Serialization;
using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 休眠组件导出模型
  /// </summary>
  public class SleepModel : ElementModel
  {
    #region Public Properties
    public string SleepTime { get; set; }
    #endregion
  }
}
