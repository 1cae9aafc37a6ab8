/*
 * Exported model for the stop block, holding only the controller's Guid.
 */
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;

namespace SelviRa.Msg1553ControllerComponents.Models.ExportModel
{
    public class Msg1553StopModel : ElementModel
    {
        public string fatherGuid { get; set; }
    }
}
