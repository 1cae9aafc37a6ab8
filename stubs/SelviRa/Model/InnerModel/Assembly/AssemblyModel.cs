// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.Assembly：组件包的程序集 JSON 的结构。
using System.Collections.Generic;

namespace SelviRa.Model.InnerModel.Assembly
{
    public class AssemblyModel
    {
        public List<ComponentModel> Components { get; set; } = new List<ComponentModel>();
    }

    /// <summary>
    /// 组件描述：名称、显示名、组件类（带程序集名的类型名）、所属控制器与默认参数
    /// </summary>
    public class ComponentModel
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string ClassName { get; set; }

        public string FatherController { get; set; }

        public string Parameter { get; set; }

        public string AssemblyName { get; set; }
    }
}
