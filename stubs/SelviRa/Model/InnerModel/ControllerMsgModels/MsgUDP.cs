// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.ControllerMsgModels.MsgUDP：UDP 控制器的一条消息（按调用处写成）。
namespace SelviRa.Model.InnerModel.ControllerMsgModels
{
    /// <summary>
    /// UDP 消息：一条输入或输出消息的收发配置与报文结构（存入工程与 .udp 文件）
    /// </summary>
    public class MsgUDP
    {
        /// <summary>
        /// 是否周期发送
        /// </summary>
        public bool isPeriod { get; set; }

        /// <summary>
        /// 发送周期
        /// </summary>
        public int cycle { get; set; }

        /// <summary>
        /// 是否为输入（接收）消息
        /// </summary>
        public bool isRecv { get; set; }

        /// <summary>
        /// 是否组播
        /// </summary>
        public bool isMulticast { get; set; }

        /// <summary>
        /// 组播地址
        /// </summary>
        public string multicastIp { get; set; } = "";

        /// <summary>
        /// 源IP
        /// </summary>
        public string srcIp { get; set; } = "";

        /// <summary>
        /// 源地址
        /// </summary>
        public string addr { get; set; } = "";

        /// <summary>
        /// 目的地址
        /// </summary>
        public string disaddr { get; set; } = "";

        /// <summary>
        /// 源端口
        /// </summary>
        public int srcPort { get; set; }

        /// <summary>
        /// 目的IP
        /// </summary>
        public string dstIp { get; set; } = "";

        /// <summary>
        /// 目的端口（接收消息为监听端口）
        /// </summary>
        public int dstPort { get; set; }

        /// <summary>
        /// 报文结构
        /// </summary>
        public MsgDataInfo msg { get; set; } = new MsgDataInfo();
    }
}
