// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.MsgModels.Arinc289Msgs：导出 ICD 中的一条消息（按调用处写成）。
namespace SelviRa.Model.InnerModel.MsgModels
{
    /// <summary>
    /// 导出ICD中的一条消息
    /// </summary>
    public class Arinc289Msgs
    {
        /// <summary>
        /// 源地址：0 为 BC，n 为 RTn
        /// </summary>
        public int SrcAddr { get; set; }

        /// <summary>
        /// 源子地址
        /// </summary>
        public int SrcSubAddr { get; set; }

        /// <summary>
        /// 目标地址：0 为 BC，n 为 RTn
        /// </summary>
        public int DstAddr { get; set; }

        /// <summary>
        /// 目标子地址
        /// </summary>
        public int DstSubAddr { get; set; }

        /// <summary>
        /// 周期
        /// </summary>
        public int Cycle { get; set; }

        /// <summary>
        /// 传输方式
        /// </summary>
        public int TransferKind { get; set; }

        /// <summary>
        /// 消息结构（信号布局）
        /// </summary>
        public MsgDataInfo MsgStruct { get; set; }

        /// <summary>
        /// 消息名称
        /// </summary>
        public string Name { get; set; }
    }
}
