// 替身：SelviRa 宿主 SDK 的 SelviRa.Toolkit.Interfaces：设计图中的一项，以及可撤销的属性。
using SelviRa.Model.Enums;
using SelviRa.Toolkit.ViewMdoels;

namespace SelviRa.Toolkit.Interfaces
{
    public interface IPropUndoable
    {
        /// <summary>
        /// 属性的修改是否记入撤销/重做
        /// </summary>
        bool CanRecordRedoUndo { get; }
    }

    public interface ILogicDesignItem : IPropUndoable
    {
        string Guid { get; }

        /// <summary>
        /// 组件类型（组件名）
        /// </summary>
        string Type { get; }

        string RelevanceControllerGuid { get; }

        object GetAttribute(string AttributeName);

        void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Default);
    }
}
