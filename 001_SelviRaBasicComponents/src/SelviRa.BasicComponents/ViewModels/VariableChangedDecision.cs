/*
 * Defines a flow component that branches on whether a variable changed. It can take links, with up
 * to 3 incoming and 3 outgoing lines, and a new line is labelled "True" by default. Its templates
 * come from one style dictionary shared by every instance, and InputVarialbeItem holds the
 * variable to watch with change notification. The overridden export, search, link-check and
 * synchronisation methods pass straight through to the base.
 */
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using GuiLabs.Undo;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 变量变化判断指令
    /// </summary>
    public class VariableChangedDecision : InvokableBase
    {
        /// <summary>
        /// The dictionary is loaded from this resource path once in the static constructor; each
        /// instance only looks up its view, settings, line and shortcut templates by key.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/BasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;
        static VariableChangedDecision()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        private VariableInfoModel _InputVarialbeItem;

        /// <summary>
        /// 输入变量
        /// </summary>
        public VariableInfoModel InputVarialbeItem { get => _InputVarialbeItem; set => SetProperty(ref _InputVarialbeItem, value); }

        /// <summary>
        /// Unlike Variable, this component can be linked, is fixed at 170x95, and does not open on
        /// double-click.
        /// </summary>
        public VariableChangedDecision()
        {
            ViewTemplate = templateDic["VariableChangedDecisionViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["VariableChangedDecisionSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["VariableChangedDecisionComplexSettingTemplate"] as ControlTemplate;
            IsLink = true;
            IsResize = false;
            IsShowBorder = false;
            IsUnique = false;
            Width = 170;
            Height = 95;
            IsDoubleClickOpen = false;
            LineSettingTemplate = templateDic["VariableChangedDecisionLineSettingTemplate"] as ControlTemplate;
            DefauleLineDescribe = "True";
            ShortcutTemplate = templateDic["VariableChangedDecisionShortcutTemplate"] as ControlTemplate;
            // Both the incoming and the outgoing line counts are capped at 3.
            EnterLineCountLimit = 3;
            TargetLineCountLimit = 3;
        }
        /// <summary>
        /// This override returns the base export without change, so no extra fields are written,
        /// not even InputVarialbeItem.
        /// </summary>
        public override Model.ExportModel.ElementModel ExportProperties(ElementModel dataModel = null)
        {
            return base.ExportProperties(dataModel);
        }

        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        public override bool CheckLinkTarget(Toolkit.Interfaces.ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        public override bool CheckPassiveLink(Toolkit.Interfaces.ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        public override bool SynchronousData(Model.InnerModel.SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }
    }
}
