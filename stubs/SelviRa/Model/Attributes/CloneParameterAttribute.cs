// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.Attributes：复制组件时属性的复制方式。
using System;

namespace SelviRa.Model.Attributes
{
    /// <summary>
    /// 复制组件时属性的复制方式
    /// </summary>
    public enum CloneMode
    {
        /// <summary>
        /// 不复制（命令、窗口、界面辅助对象等）
        /// </summary>
        None,
        /// <summary>
        /// 按值深复制（设置数据、变量项、列表等）
        /// </summary>
        DeepClone,
    }

    /// <summary>
    /// 标明复制组件时该属性如何复制（运行时无人读取，供 IDE 复制组件时使用）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CloneParameterAttribute : Attribute
    {
        public CloneParameterAttribute(CloneMode Mode = CloneMode.DeepClone, int order = 0)
        {
            this.Mode = Mode;
            Order = order;
        }

        public CloneMode Mode { get; }

        public int Order { get; }
    }
}
