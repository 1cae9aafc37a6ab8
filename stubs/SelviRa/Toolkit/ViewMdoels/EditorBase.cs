// 替身：SelviRa 宿主 IDE 的逻辑图 SelviRa.Toolkit.ViewMdoels.EditorBase：只保存图中的项，供组件查询。
using System.Collections.Generic;
using System.Linq;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;

namespace SelviRa.Toolkit.ViewMdoels
{
    public class EditorBase
    {
        public List<EditorItemBase> Items { get; } = new List<EditorItemBase>();

        public IEnumerable<ILogicDesignItem> TotalInvItems => Items;

        public List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return Items.SelectMany(item => item.GetVariables(IsSelfBuilt, isBuiltIncomponent)).ToList();
        }

        public List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return Items.SelectMany(item => item.GetStructures(IsSelfBuilt, isBuiltIncomponent)).ToList();
        }
    }
}
