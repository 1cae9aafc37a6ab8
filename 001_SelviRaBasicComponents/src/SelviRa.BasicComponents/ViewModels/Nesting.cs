/*
 * Defines a nesting block for the designer and its code-generation service. Templates come from a
 * resource dictionary that the static constructor loads once per type, and the constructor also
 * sets a blue top line and a 100 by 100 default size. Export produces a plain ElementModel.
 * GetCodeResourceServices wraps an exported model in a ResourceService, which reports a
 * NestBlockResourceModel holding only Guid and Name and supplies no import or logic code.
 */
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.Enums;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;
using SelviRa.Model.ExportModel;
using SelviRa.BasicComponents.Models.ExportModel;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 嵌套体
    /// </summary>
    public class Nesting : InvFunction
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        private static ResourceDictionary templateDic;
        static Nesting()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        public Nesting()
        {
            ViewTemplate = templateDic["NestingViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["NestingSettingTemplate"] as ControlTemplate;
            // This assignment goes through the LineColorTop override below, which forwards to the
            // base property.
            LineColorTop = Colors.Blue;
            Width = 100d;
            Height = 100d;
        }
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The dataModel argument is ignored; a plain ElementModel is enough because this block
            // exports only what the base class writes.
            var exportData = new ElementModel();
            base.ExportProperties(exportData);
            return exportData;
        }
        /// <summary>
        /// The getter and the setter both forward to base unchanged.
        /// </summary>
        public override Color LineColorTop
        {
            get
            {
                return base.LineColorTop;
            }

            set
            {
                base.LineColorTop = value;
            }
        }

        /// <summary>
        /// 获取代码资源信息
        /// 用于代码生成
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var service = new ResourceService(DataModel);
            return new List<ICodeResourceService> { service };
        }
        public class ResourceService : IPyCodeResourceService, IGroupContentComponent
        {
            private ElementModel dataModel;
            public List<Model.CodeGeneratorModels.LibResource> DependentLibs { get; private set; }
            public ResourceService(ElementModel DataModel)
            {
                // A new ElementModel receives every key of the argument through
                // ObjHelper.SetProperty, so the service keeps its own model instance.
                dataModel = new ElementModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Returns the nest-specific block type; with no code string, it carries only the
                // element's Guid and Name.
                return new Interfaces.CodeGenerator.NestBlockResourceModel(dataModel.Guid,
                    dataModel.Name);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }
            /// <summary>
            /// This property is never assigned here, and neither is DependentLibs, so both read as
            /// null.
            /// </summary>
            public List<Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }
        }
    }

}
