// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.ControllerMsgModels：发送报文时信号与变量表达式的绑定。
using System.Collections.Generic;

namespace SelviRa.Model.InnerModel.ControllerMsgModels
{
    /// <summary>
    /// 发送数据的给出方式
    /// </summary>
    public enum MsgDataType
    {
        /// <summary>
        /// 按信号绑定变量编码
        /// </summary>
        SignalBinding,
        /// <summary>
        /// 十六进制数据
        /// </summary>
        Hex16Str,
    }

    /// <summary>
    /// 一个发送组件的报文绑定
    /// </summary>
    public class MsgDataBindingEditInfo
    {
        /// <summary>
        /// 选中的报文（报文变量的 Guid）
        /// </summary>
        public string selectMsgGuid { get; set; }

        public MsgDataType dataType { get; set; }

        public string hexData { get; set; }

        /// <summary>
        /// 信号 Guid → 绑定
        /// </summary>
        public Dictionary<string, SignalBindingInfo> signalBindingInfoDict { get; set; } = new Dictionary<string, SignalBindingInfo>();

        /// <summary>
        /// 信号名 → 绑定
        /// </summary>
        public Dictionary<string, SignalBindingInfo> signalBindingInfoDictName { get; set; } = new Dictionary<string, SignalBindingInfo>();
    }

    /// <summary>
    /// 一个信号的取值：原值，或一个变量表达式
    /// </summary>
    public class SignalBindingInfo
    {
        public bool isUseOriginalValue { get; set; } = true;

        public string bindingVarExp { get; set; }
    }
}
