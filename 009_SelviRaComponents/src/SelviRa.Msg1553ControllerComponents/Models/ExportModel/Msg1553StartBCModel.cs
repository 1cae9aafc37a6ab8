/*
 * Exported model for the start-BC block: the controller's message list and the controller's Guid
 * as fatherGuid.
 */
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using System.Collections.Generic;

namespace SelviRa.Msg1553ControllerComponents.Models.ExportModel
{
    public class Msg1553StartBCModel : ElementModel
    {

        public List<Msg1553> ConfigMsgs { get; set; }
        public string fatherGuid { get; set; }
    }
}
