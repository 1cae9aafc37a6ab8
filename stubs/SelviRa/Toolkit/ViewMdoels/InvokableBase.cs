// 替身：SelviRa 宿主 SDK 的 SelviRa.Toolkit.ViewMdoels.InvokableBase：设计图中可执行组件的基类，只含各部件重写与调用的成员。
using System.Collections.Generic;
using System.Windows.Controls;
using Prism.Mvvm;
using SelviRa.Interfaces;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;

namespace SelviRa.Toolkit.ViewMdoels
{
    public class InvokableBase : BindableBase, ILogicDesignItem
    {
        private string _displayName;

        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        public virtual string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }

        public string AssemblyName { get; set; }

        public ComponentRegion Region { get; set; }

        public string FatherId { get; set; }

        public ControlTemplate ViewTemplate { get; set; }

        public ControlTemplate SettingTemplate { get; set; }

        public ControlTemplate ComplexSettingTemplate { get; set; }

        public ComponentViewStyle ComponentStyle { get; set; }

        public bool IsLink { get; set; }

        public bool IsResize { get; set; } = true;

        public bool IsShowBorder { get; set; }

        public bool IsUnique { get; set; }

        /// <summary>
        /// 组件内置变量的 Guid：组件 Guid 加序号，多次调用结果相同
        /// </summary>
        public string NewInterneVariableGuid(int index = 0)
        {
            return $"{Guid}_{index}";
        }

        public virtual List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return new List<VariableInfoModel>();
        }

        public virtual ElementModel ExportProperties(ElementModel dataModel = null)
        {
            dataModel = dataModel ?? new ElementModel();
            dataModel.Guid = Guid;
            dataModel.Name = DisplayName;
            return dataModel;
        }

        public virtual List<string> GetVariableChangeList(List<string> Keys = null)
        {
            return new List<string>();
        }

        public virtual bool Search(string Keyword)
        {
            return !string.IsNullOrEmpty(Keyword) && (DisplayName ?? "").Contains(Keyword);
        }

        public virtual bool CheckLinkTarget(ILogicDesignItem item)
        {
            return true;
        }

        public virtual bool CheckPassiveLink(ILogicDesignItem item)
        {
            return true;
        }

        public virtual bool SynchronousData(SynchronousModel DataModel)
        {
            return false;
        }

        public virtual List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            return new List<ICodeResourceService>();
        }
    }
}
