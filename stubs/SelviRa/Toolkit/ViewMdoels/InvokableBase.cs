// 替身：SelviRa 宿主 SDK 的 SelviRa.Toolkit.ViewMdoels.InvokableBase：逻辑图中可执行组件的基类，只含各部件重写与调用的成员。
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.TreeNode;
using SelviRa.Toolkit.Interfaces;

namespace SelviRa.Toolkit.ViewMdoels
{
    public class InvokableBase : EditorItemBase
    {
        public ControlTemplate LineSettingTemplate { get; set; }

        public ControlTemplate ShortcutTemplate { get; set; }

        public bool IsLink { get; set; }

        public bool IsShowBorder { get; set; }

        /// <summary>
        /// 一张图中只能有一个
        /// </summary>
        public bool IsUnique { get; set; }

        public bool IsDoubleClickOpen { get; set; }

        public bool IsDottedLine { get; set; }

        public bool IsLineArrow { get; set; } = true;

        public bool IsShowAddLineButton { get; set; } = true;

        /// <summary>
        /// 调试时可单步运行
        /// </summary>
        public bool IsRunDebugOperation { get; set; }

        private object _lineColorTop;

        /// <summary>
        /// 顶部连线的颜色（以 object 保存，使不含界面的运行环境也能加载组件类型）
        /// </summary>
        public virtual Color LineColorTop
        {
            get => _lineColorTop is Color color ? color : Colors.Black;
            set => _lineColorTop = value;
        }

        /// <summary>
        /// 进入的连线数上限
        /// </summary>
        public int EnterLineCountLimit { get; set; } = -1;

        /// <summary>
        /// 引出的连线数上限
        /// </summary>
        public int TargetLineCountLimit { get; set; } = -1;

        /// <summary>
        /// 连线的默认描述
        /// </summary>
        public string DefauleLineDescribe { get; set; }

        public ObservableCollection<LineViewModel> TargetGuidList { get; } = new ObservableCollection<LineViewModel>();

        /// <summary>
        /// 同步前的数据，按键保存
        /// </summary>
        public Dictionary<string, SynchronousModel> OldSynchronousModel { get; } = new Dictionary<string, SynchronousModel>();

        public TriggerTypeEnum TriggerType { get; set; }

        /// <summary>
        /// 组件内置变量的 Guid：组件 Guid 加序号，多次调用结果相同
        /// </summary>
        public string NewInterneVariableGuid(int index = 0)
        {
            return $"{Guid}_{index}";
        }

        /// <summary>
        /// 组件内置结构体的 Guid：组件 Guid 加序号，多次调用结果相同
        /// </summary>
        public string NewInterneStructureGuid(int index = 0)
        {
            return $"{Guid}_s{index}";
        }

        public virtual bool CheckLinkTarget(ILogicDesignItem item)
        {
            return true;
        }

        public virtual bool CheckPassiveLink(ILogicDesignItem item)
        {
            return true;
        }

        /// <summary>
        /// 设计图中删除 deleteItem 时，本项是否受影响
        /// </summary>
        public virtual bool DeleteItemCheckTarget(ILogicDesignItem deleteItem)
        {
            return false;
        }

        /// <summary>
        /// 复制组件后，把引用的旧 Guid 换成新 Guid
        /// </summary>
        public virtual void ReplaceRelativeIds(Dictionary<string, string> map)
        {
        }

        public virtual ComboBoxItemTreeNode GetComboBoxItemModel()
        {
            return new ComboBoxItemTreeNode { Id = Guid, Name = DisplayName, Type = Type, DesignItemGuid = Guid };
        }

        public virtual List<ComboBoxItemTreeNode> GetVariablesInternes()
        {
            return new List<ComboBoxItemTreeNode>();
        }

        public virtual void ClearSynchronousModel()
        {
            OldSynchronousModel.Clear();
        }

        public virtual void CancelMask()
        {
        }

        public virtual void LogicItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 从设计图中删除本项
        /// </summary>
        public void DeleteItem()
        {
            LogicDesign?.Items.Remove(this);
            EditorStudioViewModel.Instance.TotalEditorItems.Remove(this);
        }

        /// <summary>
        /// 记下同步前的值
        /// </summary>
        public void AddItemDefaultValue(SynchronousModel DataModel, string key)
        {
            if (!OldSynchronousModel.ContainsKey(key))
            {
                OldSynchronousModel[key] = DataModel;
            }
        }
    }

    /// <summary>
    /// 一条连线
    /// </summary>
    public class LineViewModel : Prism.Mvvm.BindableBase
    {
        private string _describe;

        public string Guid { get; set; }

        public string Describe
        {
            get => _describe;
            set => SetProperty(ref _describe, value);
        }
    }
}
