// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel 中的小模型：同步数据、被调用组件的信息、下拉树的节点。
namespace SelviRa.Model.InnerModel
{
    /// <summary>
    /// 有 Guid 的信息对象
    /// </summary>
    public class InfoObject
    {
        public string Guid { get; set; }
    }

    /// <summary>
    /// 设计器向组件同步的一项数据
    /// </summary>
    public class SynchronousModel
    {
        public string Guid { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// 被引用的组件
    /// </summary>
    public class ComponentInfoModel
    {
        public string Guid { get; set; }

        public string Name { get; set; }
    }
}

namespace SelviRa.Model.InnerModel.TreeNode
{
    using SelviRa.Model.Enums;

    /// <summary>
    /// 下拉树中的一个节点（变量、组件）
    /// </summary>
    public class ComboBoxItemTreeNode
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Description { get; set; }

        public bool IsInternal { get; set; }

        public ComponentRegion Region { get; set; }

        public string DesignItemGuid { get; set; }

        public object Tag { get; set; }
    }
}
