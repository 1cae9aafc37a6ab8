// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel 中的 ICD 报文模型：报文、报文中的信号、信号的枚举含义。
using System.Collections.Generic;
using System.Linq;

namespace SelviRa.Model.InnerModel
{
    /// <summary>
    /// 一条 ICD 报文：按位排列的信号
    /// </summary>
    public class MsgDataInfo
    {
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        public string Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Mark { get; set; }

        /// <summary>
        /// 报文中的信号（起始位为报文内的位置）
        /// </summary>
        public List<SignalInMsg> SignalInMsgs = new List<SignalInMsg>();

        /// <summary>
        /// 报文的位长：最后一个信号的结束位
        /// </summary>
        public int GetBitLength()
        {
            return SignalInMsgs.Count == 0 ? 0 : SignalInMsgs.Max(s => s.StartBit + s.BitLength);
        }

        /// <summary>
        /// 复制报文后，给报文与信号换上新的 Guid
        /// </summary>
        public void RefreshGuid()
        {
            Guid = System.Guid.NewGuid().ToString();
            foreach (var signal in SignalInMsgs)
            {
                signal.RefreshGuid();
            }
        }
    }

    /// <summary>
    /// 报文中的一个信号；组合信号含子信号，子信号的起始位相对于组合信号
    /// </summary>
    public class SignalInMsg
    {
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        public int Id { get; set; }

        public string Name { get; set; }

        public int StartBit { get; set; }

        public int BitLength { get; set; }

        /// <summary>
        /// 数组信号的元素个数
        /// </summary>
        public int ArrayLength { get; set; }

        /// <summary>
        /// 最低位代表的值（原码乘以它得到实际值）
        /// </summary>
        public double Scale { get; set; } = 1;

        /// <summary>
        /// 有符号（补码）
        /// </summary>
        public bool IsBnrHasSymbol { get; set; }

        public bool IsBigEndian { get; set; } = true;

        /// <summary>
        /// 透传数据（不解析）
        /// </summary>
        public bool IsTransparentData { get; set; }

        public DataType DataType { get; set; } = DataType.UINT;

        public EncodingMode EncodingMode { get; set; } = EncodingMode.Simple;

        public List<EnumMeanning> EnumMeannings { get; set; } = new List<EnumMeanning>();

        public List<SignalInMsg> SignalInMsgs = new List<SignalInMsg>();

        public void RefreshGuid()
        {
            Guid = System.Guid.NewGuid().ToString();
            foreach (var signal in SignalInMsgs)
            {
                signal.RefreshGuid();
            }
        }
    }

    /// <summary>
    /// 信号取值的含义
    /// </summary>
    public class EnumMeanning
    {
        public int Enum { get; set; }

        public string Meanning { get; set; }
    }

    /// <summary>
    /// 信号的数据类型
    /// </summary>
    public enum DataType
    {
        INT,
        UINT,
        DOUBLE,
    }

    /// <summary>
    /// 信号的编码方式
    /// </summary>
    public enum EncodingMode
    {
        /// <summary>
        /// 单个数据
        /// </summary>
        Simple,
        /// <summary>
        /// 由子信号组合
        /// </summary>
        Combination,
        TransparentDataByBeginEndFlag,
        Container,
        Array,
    }
}

namespace SelviRa.Model.InnerModel.IcdMsgModels
{
    /// <summary>
    /// 报文编解码组件所用的 ICD 报文
    /// </summary>
    public class IcdMsg
    {
        public MsgDataInfo MsgStruct { get; set; } = new MsgDataInfo();
    }
}
