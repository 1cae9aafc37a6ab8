/*
 * Export model for a UDP receive element: the chosen message guid, the guid of the variable it
 * maps to, the signal binding settings, the received message itself, and the guid of the parent
 * controller.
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
    public class UdpMsgRecvModel : ElementModel
    {
        /// <summary>
        /// 消息的guid
        /// </summary>
        public string selectMsgGuid { get; set; }
        /// <summary>
        /// 对应变量的guid
        /// </summary>
        public string VariableGuid { get; set; }
        public MsgDataBindingEditInfo msgDataBindingEditInfo { get; set; }
        /// <summary>
        /// The received message definition carried along with the element, so code can be built
        /// from the model alone.
        /// </summary>
        public MsgUDP recvMsg { get; set; }
        public string fatherGuid { get; set; }
    }
}
