// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers.AssemblyHelper。组件包的文件放在程序目录下的 Components/<程序集名>/ 中。
using System;
using System.IO;

namespace SelviRa.Core.Helpers
{
    public static class AssemblyHelper
    {
        /// <summary>
        /// 组件包（程序集 JSON 所名）的目录
        /// </summary>
        public static string GetAssemblyPath(string assemblyName)
        {
            return Path.Combine(AppContext.BaseDirectory, "Components", assemblyName);
        }

        /// <summary>
        /// 读取组件包的程序集 JSON；找不到时返回 null
        /// </summary>
        public static string GetAssemblyJson(string assemblyName, string directory = null)
        {
            var file = Path.Combine(directory ?? GetAssemblyPath(assemblyName), assemblyName + ".json");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }
    }
}
