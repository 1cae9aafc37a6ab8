/*
 * Export model for a UDP send element, filled by UdpMsgSend.ExportProperties and read back by its
 * ResourceService when code is generated.
 */
using SelviRa.Core.Helpers;
using SelviRa.Core.ViewModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.UDPComponents.ViewModels;

namespace SelviRa.UDPComponents.Models.ExportModel
{
    public class UdpMsgSendModel : ElementModel
    {
   
        public MsgDataBindingEditInfo msgDataBindingEditInfo { get; set; }
        public MsgUDP sendMsg { get; set; }
        public string fatherGuid { get; set; }
    }
}
