/*
 * View model for a plain input box component that fixes its default size, loads its view and
 * settings templates from a shared resource dictionary, and holds a ComponentInfoModel in
 * CallComponent whose changes go through TrySetPropRedoUndo.
 */
using SelviRa.Core;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    /// <summary>
    /// 输入框ViewModel
    /// </summary>
    public class UIInputViewModel : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;

        #region 字段
        //绑定组件信息
        private ComponentInfoModel _CallComponent;
        #endregion

        #region 属性

        /// <summary>
        /// 字符串绑定的组件（当前修改）
        /// </summary>
        public ComponentInfoModel CallComponent
        {
            get
            {
                return _CallComponent;
            }
            set
            {
                // The assignment is handed to TrySetPropRedoUndo as a lambda, together with the
                // new and old values; change notification is raised only when that call returns
                // true.
                if (this.TrySetPropRedoUndo("CallComponent", () => { _CallComponent = value; }, value, _CallComponent))
                {
                    RaisePropertyChanged("CallComponent");
                }
            }
        }
        #endregion

        #region 构造方法

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UIInputViewModel()
        {
            // Runs once for the type, so every instance indexes the same dictionary.
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 实例构造函数
        /// </summary>
        public UIInputViewModel()
        {

            Width = 100;
            Height = 40;
            

            // The size is set before the templates; the as casts give null if an entry is not a
            // ControlTemplate.
            ViewTemplate = templateDic["UIInputViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIInputSettingTemplate"] as ControlTemplate;
        }

        #endregion

        #region 属性
        public double BorderHeight
        {
            // Computed on each read rather than stored, two units less than Height: a Height of 40
            // gives 38.
            get { return Height-2; }
        }
        #endregion
    }
}
