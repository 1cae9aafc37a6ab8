/*
 * A try/catch component built on LoopBase that loads its view, setting, line-setting and shortcut
 * templates, sets the default line description to "True", turns off double-click opening and caps
 * the target line count at two. Export produces a TryCatchModel that carries only the properties
 * filled by the base, and id remapping is left entirely to the base.
 */
using Newtonsoft.Json;
using SelviRa.Model.InnerModel.TreeNode;
using SelviRa.Common;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Model.ExportModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core;
using SelviRa.Model.Attributes;
using SelviRa.Model.Enums;
using Prism.Commands;
using Prism.Mvvm;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// try...catch...组件
    /// </summary>
    public class TryCatch : LoopBase
    {
        const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        /// <summary>
        /// Loaded once and shared by all instances; the constructor looks up its four templates
        /// here by key.
        /// </summary>
        static ResourceDictionary templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        public TryCatch()
        {
            ViewTemplate = templateDic["TryCatchViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["TryCatchSettingTemplate"] as ControlTemplate;
            LineSettingTemplate = templateDic["TryCatchLineSettingTemplate"] as ControlTemplate;
            DefauleLineDescribe = "True";
            ShortcutTemplate = templateDic["TryCatchShortcutTemplate"] as ControlTemplate;
            IsDoubleClickOpen = false;
            TargetLineCountLimit = 2;
        }

        /// <summary>
        /// No properties of its own are added, and the TryCatchModel is returned whatever the base
        /// call returns.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var model = new TryCatchModel();
            base.ExportProperties(model);
            return model;
        }

        /// <summary>
        /// Adds nothing beyond the base remapping.
        /// </summary>
        public override void ReplaceRelativeIds(Dictionary<string, string> map)
        {
            base.ReplaceRelativeIds(map);
        }
    }
}
