/*
 * Exported element model holding data-binding edit info, the configured message list and a father
 * Guid; the start-BC code service also uses it to hold its values.
 */
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using System.Collections.Generic;

namespace SelviRa.Msg1553ControllerComponents.Models.ExportModel
{
    public class Msg1553SendModel : ElementModel
    {
        public MsgDataBindingEditInfo msgDataBindingEditInfo { get; set; }

        public List<Msg1553> ConfigMsgs { get; set; }
        public string fatherGuid { get; set; }
    }
}
