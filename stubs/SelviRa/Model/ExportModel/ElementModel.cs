// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.ExportModel.ElementModel：组件导出的数据，按键存值；各组件的导出模型由它派生，
// 派生模型声明的公共属性也是它的键。
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SelviRa.Model.ExportModel
{
    public class ElementModel : Dictionary<string, object>
    {
        /// <summary>
        /// 全部键：存入的键与派生模型声明的属性
        /// </summary>
        public new ICollection<string> Keys => base.Keys.Union(DeclaredProperties().Select(p => p.Name)).ToList();

        /// <summary>
        /// 按键读写：派生模型声明的属性读写属性本身，其余的键读写字典
        /// </summary>
        public new object this[string key]
        {
            get => DeclaredProperties().FirstOrDefault(p => p.Name == key) is PropertyInfo property ? property.GetValue(this) : base[key];
            set
            {
                if (DeclaredProperties().FirstOrDefault(p => p.Name == key) is PropertyInfo property)
                {
                    property.SetValue(this, value);
                }
                else
                {
                    base[key] = value;
                }
            }
        }

        private IEnumerable<PropertyInfo> DeclaredProperties()
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType.IsSubclassOf(typeof(ElementModel)) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);
        }

        public string Guid
        {
            get => TryGetValue(nameof(Guid), out var value) ? value?.ToString() : null;
            set => this[nameof(Guid)] = value;
        }

        public string Name
        {
            get => TryGetValue(nameof(Name), out var value) ? value?.ToString() : null;
            set => this[nameof(Name)] = value;
        }

        /// <summary>
        /// 组件自带的 Python 代码
        /// </summary>
        public string PythonCode
        {
            get => TryGetValue(nameof(PythonCode), out var value) ? value?.ToString() : null;
            set => this[nameof(PythonCode)] = value;
        }

        /// <summary>
        /// 所属控制器（或父项）的 Guid
        /// </summary>
        public string FatherId
        {
            get => TryGetValue(nameof(FatherId), out var value) ? value?.ToString() : null;
            set => this[nameof(FatherId)] = value;
        }
    }
}
