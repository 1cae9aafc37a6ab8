// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.ControllerMsgModels.Msg1553：1553 控制器的一条消息（按调用处写成）。
namespace SelviRa.Model.InnerModel.ControllerMsgModels
{
    /// <summary>
    /// 1553消息配置（控制器消息表中的一条消息）
    /// </summary>
    public class Msg1553
    {
        /// <summary>
        /// 源地址："BC" 或 "RTn"
        /// </summary>
        public string srcAddr { get; set; }

        /// <summary>
        /// 源子地址
        /// </summary>
        public int srcSubAddr { get; set; }

        /// <summary>
        /// 目标地址："BC" 或 "RTn"
        /// </summary>
        public string dstAddr { get; set; }

        /// <summary>
        /// 目标子地址
        /// </summary>
        public int dstSubAddr { get; set; }

        /// <summary>
        /// 是否周期消息
        /// </summary>
        public bool isPeriod { get; set; }

        /// <summary>
        /// 数据字数
        /// </summary>
        public int wordCount { get; set; }

        /// <summary>
        /// 周期
        /// </summary>
        public int cycle { get; set; }

        /// <summary>
        /// 消息结构（信号布局）
        /// </summary>
        public MsgDataInfo msg { get; set; } = new MsgDataInfo();
    }
}
