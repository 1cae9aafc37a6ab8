// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.Attributes：复制组件时属性的复制方式。
using System;

namespace SelviRa.Model.Attributes
{
    public enum CloneMode
    {
        Self,
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CloneParameterAttribute : Attribute
    {
        public CloneParameterAttribute(CloneMode mode, int order = 0)
        {
            Mode = mode;
            Order = order;
        }

        public CloneMode Mode { get; }

        public int Order { get; }
    }
}
