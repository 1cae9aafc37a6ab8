// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.ExportModel.ElementModel：组件导出的数据，按键存值；各组件的导出模型由它派生。
using System.Collections.Generic;

namespace SelviRa.Model.ExportModel
{
    public class ElementModel : Dictionary<string, object>
    {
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
