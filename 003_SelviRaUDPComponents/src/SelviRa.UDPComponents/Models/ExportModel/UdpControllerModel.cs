/*
 * Data holder for a UDP controller when it is exported: the element's common model fields plus the
 * lists of messages it sends and receives.
 */
using System.Collections.Generic;
using SelviRa.Core.Helpers;
using SelviRa.Core.ViewModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.UDPComponents.ViewModels;

namespace SelviRa.UDPComponents.Models.ExportModel
{
    public class UdpControllerModel : ElementModel
    {
        public List<MsgUDP> sendMsgs { get; set; }
        public List<MsgUDP> recvMsgs { get; set; }
    }
}
