using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// Try-Catch组件导出模型
  /// </summary>
  public class TryCatchModel : ElementModel
  {
  }
}
