/*
 * Holds a list of MsgUDP messages, which starts empty.
 */
using System.Collections.Generic;
using SelviRa.Model.InnerModel.ControllerMsgModels;

namespace SelviRa.UDPComponents.ViewModels
{
    public class ExportIcd
    {
        public List<MsgUDP> MsgUDPs = new List<MsgUDP>();
    }
}
