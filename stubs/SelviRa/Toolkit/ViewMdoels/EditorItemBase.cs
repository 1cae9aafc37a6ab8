// 替身：SelviRa 宿主 SDK 的 SelviRa.Toolkit.ViewMdoels.EditorItemBase：设计图（逻辑图与界面）中一切项的基类，只含各部件重写与调用的成员。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Prism.Mvvm;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.Windows;

namespace SelviRa.Toolkit.ViewMdoels
{
    public class EditorItemBase : BindableBase, ILogicDesignItem
    {
        private string _displayName;
        private string _errorText;
        private bool _isRelevance;
        private double _width;
        private double _height;

        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        /// <summary>
        /// 组件类型（组件名）
        /// </summary>
        public string Type { get; set; }

        public string Name { get; set; }

        public virtual string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }

        public string ErrorText
        {
            get => _errorText;
            set => SetProperty(ref _errorText, value);
        }

        /// <summary>
        /// 组件包（程序集 JSON）名
        /// </summary>
        public string AssemblyName { get; set; }

        public ComponentRegion Region { get; set; }

        public string FatherId { get; set; }

        public virtual string RelevanceControllerGuid { get; set; }

        public CanvasTypeEnum CanvasType { get; set; }

        /// <summary>
        /// 与选中项相关时高亮
        /// </summary>
        public bool IsRelevance
        {
            get => _isRelevance;
            set => SetProperty(ref _isRelevance, value);
        }

        public double Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }

        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public bool IsResize { get; set; } = true;

        public ControlTemplate ViewTemplate { get; set; }

        public ControlTemplate SettingTemplate { get; set; }

        public ControlTemplate ComplexSettingTemplate { get; set; }

        public ComponentViewStyle ComponentStyle { get; set; }

        /// <summary>
        /// 所在的逻辑图
        /// </summary>
        public EditorBase LogicDesign { get; set; }

        public bool CanRecordRedoUndo => LogicDesign != null && !IsRedoUndo;

        /// <summary>
        /// 正在撤销/重做
        /// </summary>
        public bool IsRedoUndo { get; set; }

        public bool IsLoaded { get; set; }

        public virtual bool IsSelectedInDesign { get; set; }

        public virtual List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return new List<VariableInfoModel>();
        }

        public virtual List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return new List<StructureInfoModel>();
        }

        public virtual List<string> GetVariableChangeList(List<string> Keys = null)
        {
            return new List<string>();
        }

        public virtual List<string> GetRelevanceList(List<string> Keys = null)
        {
            return new List<string>();
        }

        public virtual bool SynchronousData(SynchronousModel DataModel)
        {
            return false;
        }

        public virtual object GetAttribute(string AttributeName)
        {
            return GetType().GetProperty(AttributeName)?.GetValue(this);
        }

        public virtual void SetAttribute(string AttributeName, object AttributeValue, bool IsRedoUndo = false)
        {
            GetType().GetProperty(AttributeName)?.SetValue(this, AttributeValue);
        }

        public virtual void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Default)
        {
        }

        /// <summary>
        /// 通知设计图中的其他项刷新
        /// </summary>
        public void RefreshNotification()
        {
            foreach (var item in EditorStudioViewModel.Instance.TotalEditorItems.Where(i => i != this))
            {
                item.RefreshNotification(this);
            }
        }

        public virtual ElementModel ExportProperties(ElementModel dataModel = null)
        {
            dataModel = dataModel ?? new ElementModel();
            dataModel.Guid = Guid;
            dataModel.Name = DisplayName;
            dataModel.FatherId = RelevanceControllerGuid ?? FatherId;
            return dataModel;
        }

        public virtual List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            return new List<ICodeResourceService>();
        }

        public virtual string CheckError(string ErrorText = null)
        {
            this.ErrorText = ErrorText;
            return ErrorText;
        }

        public virtual bool Search(string Keyword)
        {
            return !string.IsNullOrEmpty(Keyword) && (DisplayName ?? "").Contains(Keyword);
        }

        /// <summary>
        /// 打开设置窗口：内容为设置模板，关闭时调用 SettingViewClosed
        /// </summary>
        public virtual void OpenSettingView()
        {
            var view = new SettingView { DataContext = this, Content = new ContentControl { Template = ComplexSettingTemplate ?? SettingTemplate } };
            view.Closed += SettingViewClosed;
            view.ShowDialog();
        }

        public virtual void SettingViewClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 把设计图滚动到本项
        /// </summary>
        public void MoveElementToCenter()
        {
            EditorStudioViewModel.Instance.SelectedItem = this;
        }
    }
}
