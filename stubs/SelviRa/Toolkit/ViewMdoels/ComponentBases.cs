// 替身：SelviRa 宿主 SDK 的 SelviRa.Toolkit.ViewMdoels 中各类组件的基类：控制器、循环、分支、唯一命名项、函数与函数调用、界面组件。
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Mvvm;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.Assembly;

namespace SelviRa.Toolkit.ViewMdoels
{
    /// <summary>
    /// 控制器：持有一个设备对象，子组件经 RelevanceControllerGuid 与它关联
    /// </summary>
    public class ControllerBase : InvokableBase
    {
        /// <summary>
        /// 组件描述中的默认参数（JSON 文本）
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// 由组件描述初始化名称与默认参数
        /// </summary>
        public void InitDefaultData(ComponentModel component)
        {
            Type = component.Name;
            DisplayName = component.DisplayName;
            AssemblyName = component.AssemblyName;
            Parameter = component.Parameter;
        }
    }

    /// <summary>
    /// 容纳子块的组件（循环、组合、try…catch）
    /// </summary>
    public class LoopBase : InvokableBase
    {
    }

    /// <summary>
    /// 多分支组件
    /// </summary>
    public class SwitchBase : InvokableBase
    {
        public ObservableCollection<CaseItemViewModel> CaseList { get; } = new ObservableCollection<CaseItemViewModel>();
    }

    /// <summary>
    /// 分支的一项
    /// </summary>
    public class CaseItemViewModel : BindableBase
    {
        private string _caseValue;

        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        public string CaseValue
        {
            get => _caseValue;
            set => SetProperty(ref _caseValue, value);
        }

        public int Index { get; set; }

        public bool IsDefault { get; set; }

        public string Tag { get; set; }
    }

    /// <summary>
    /// 名称在全工程中唯一的项（变量、结构体定义）
    /// </summary>
    public class UniqueName : InvokableBase
    {
    }

    /// <summary>
    /// 名称唯一的函数定义
    /// </summary>
    public class UniqueNameFunction : UniqueName
    {
    }

    /// <summary>
    /// 嵌套体
    /// </summary>
    public class InvFunction : InvokableBase
    {
    }

    /// <summary>
    /// 调用一个函数定义的组件
    /// </summary>
    public class FunctionCallBase : InvokableBase
    {
        public virtual ComponentInfoModel CallComponent { get; set; }
    }

    /// <summary>
    /// 运行界面（面板）上的组件
    /// </summary>
    public class UIComponentBase : EditorItemBase
    {
        private object _position;
        private double _angle;

        /// <summary>
        /// 在面板上的位置（以 object 保存，使不含界面的运行环境也能加载组件类型）
        /// </summary>
        public Point Position
        {
            get => _position is Point point ? point : default;
            set
            {
                _position = value;
                RaisePropertyChanged();
            }
        }

        public double Angle
        {
            get => _angle;
            set => SetProperty(ref _angle, value);
        }

        public bool IsShowUIBorder { get; set; }
    }
}
