// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers.ComponentHelper：各组件包的模块把组件登记在这里。
using System.Collections.Generic;
using SelviRa.Model.InnerModel.Assembly;

namespace SelviRa.Core.Helpers
{
    public static class ComponentHelper
    {
        /// <summary>
        /// 工具箱中的组件
        /// </summary>
        public static List<ComponentModel> Components { get; } = new List<ComponentModel>();

        /// <summary>
        /// 隶属于某个控制器的组件
        /// </summary>
        public static List<ComponentModel> ControllerComponents { get; } = new List<ComponentModel>();
    }
}
