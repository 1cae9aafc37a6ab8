// 替身：SelviRa 宿主 IDE 的编辑器 SelviRa.Toolkit.ViewMdoels.EditorStudioViewModel：只保存各设计图中的项与运行状态，供组件查询。
using System.Collections.Generic;
using System.Linq;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.Toolkit.ViewMdoels
{
    public class EditorStudioViewModel
    {
        public static EditorStudioViewModel Instance { get; } = new EditorStudioViewModel();

        /// <summary>
        /// 各设计图中的项
        /// </summary>
        public List<EditorItemBase> TotalEditorItems { get; } = new List<EditorItemBase>();

        public EditorItemBase SelectedItem { get; set; }

        /// <summary>
        /// 调试运行中
        /// </summary>
        public bool IsDebug { get; set; }

        public bool IsRun { get; set; }

        public List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return TotalEditorItems.SelectMany(item => item.GetVariables(IsSelfBuilt, isBuiltIncomponent)).ToList();
        }

        public List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return TotalEditorItems.SelectMany(item => item.GetStructures(IsSelfBuilt, isBuiltIncomponent)).ToList();
        }

        /// <summary>
        /// 结构体定义改变后，按定义刷新一个结构体变量的成员：保留成员原有的值，增删成员
        /// </summary>
        public void RefreshObjectVariable(StructureInfoModel value, StructureInfoModel define)
        {
            var oldMembers = value.MemberDefines.ToDictionary(m => m.Guid);
            value.StructureName = define.StructureName;
            value.MemberDefines = define.MemberDefines.Select(m => new VariableInfoModel
            {
                Guid = m.Guid,
                VariableName = m.VariableName,
                VariableType = m.VariableType,
                ObjectDefineGuid = m.ObjectDefineGuid,
                VariableValue = oldMembers.TryGetValue(m.Guid, out var old) ? old.VariableValue : m.VariableValue,
                Region = m.Region,
                VariableSource = m.VariableSource,
                FatherId = m.FatherId,
                Description = m.Description,
            }).ToList();
        }

        /// <summary>
        /// 结构体变量是否用到了结构体定义 structGuid
        /// </summary>
        public bool NeedRefreshVariable(StructureInfoModel value, string structGuid)
        {
            return value != null && (value.Guid == structGuid || value.MemberDefines.Any(m => m.ObjectDefineGuid == structGuid));
        }

        public EditorItemBase GetEditorItem(string guid)
        {
            return TotalEditorItems.FirstOrDefault(item => item.Guid == guid);
        }
    }
}
