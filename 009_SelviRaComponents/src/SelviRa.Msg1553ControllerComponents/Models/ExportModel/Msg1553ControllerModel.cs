/*
 * Carries a 1553 card's id, channel id and name together with its configured message list as an
 * exported element model.
 */
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using System.Collections.Generic;

namespace SelviRa.Msg1553ControllerComponents.Models.ExportModel
{
    public class Msg1553ControllerModel : ElementModel
    {
        public int CardId { get; set; }
        public int ChannelId { get; set; }
        public string CardName { get; set; }

        public List<Msg1553> ConfigMsgs { get; set; }

    }
}
