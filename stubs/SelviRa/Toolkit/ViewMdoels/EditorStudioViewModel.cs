// 替身：SelviRa 宿主 IDE 的编辑器 SelviRa.Toolkit.ViewMdoels.EditorStudioViewModel：只保存设计图中的组件，供组件查询已有变量。
using System.Collections.Generic;
using System.Linq;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.Toolkit.ViewMdoels
{
    public class EditorStudioViewModel
    {
        public static EditorStudioViewModel Instance { get; } = new EditorStudioViewModel();

        /// <summary>
        /// 设计图中的组件
        /// </summary>
        public List<InvokableBase> Items { get; } = new List<InvokableBase>();

        public List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return Items.SelectMany(item => item.GetVariables(IsSelfBuilt, isBuiltIncomponent)).ToList();
        }
    }
}
