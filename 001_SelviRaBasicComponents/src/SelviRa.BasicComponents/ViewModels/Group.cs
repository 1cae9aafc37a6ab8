/*
 * Group is a LoopBase component whose constructor assigns its view and setting control templates
 * from one resource dictionary that all Group instances share.
 */
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 并行执行的组合
    /// </summary>
    public class Group : LoopBase
    {
        #region -------------------其他--------------------------
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        static ResourceDictionary templateDic;
        /// <summary>
        /// Runs once, before the first Group is created, so the dictionary is loaded from the pack
        /// URI only one time.
        /// </summary>
        static Group()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public Group()
        {
            ViewTemplate = templateDic["GroupViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["GroupSettingTemplate"] as ControlTemplate;
        }

        #endregion
    }
}
