/*
 * Defines the start block of the designer, a fixed 52 by 52 item that is marked unique and drawn
 * without a border, together with its code-generation service. Templates come from a resource
 * dictionary that the static constructor loads once per type. Export yields a plain ElementModel
 * filled by the base class. The ResourceService built from such a model reports a block with only
 * Guid and Name and contributes no import or logic code.
 */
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

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 开始
    /// </summary>
    public class Start : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/BasicComponentsStyles.xaml";
        /// <summary>
        /// Loaded once for all Start instances, so each constructor only looks up its two templates
        /// by key.
        /// </summary>
        private static System.Windows.ResourceDictionary templateDic;
        static Start()
        {
            templateDic = new System.Windows.ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        public Start()
        {
            ViewTemplate = templateDic["StartViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["StartSettingTemplate"] as ControlTemplate;
            IsLink = true;
            IsResize = false;
            IsShowBorder = false;
            // IsUnique is true here, unlike the Loop and Sleep blocks, which set it to false.
            IsUnique = true;
            Width = 52;
            Height = 52;
            IsDoubleClickOpen = false;
        }

        public override Model.ExportModel.ElementModel ExportProperties(Model.ExportModel.ElementModel dataModel = null)
        {
            // The dataModel argument is not used; a new ElementModel is created on each call and
            // filled by the base class.
            Model.ExportModel.ElementModel exportData = new Model.ExportModel.ElementModel();
            base.ExportProperties(exportData);
            return exportData;
        }

        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        /// <summary>
        /// 文件组件组件同步公共的方法
        /// </summary>
        public override bool SynchronousData(Model.InnerModel.SynchronousModel DataModel)
        {

            // Adds nothing to the base synchronization.
            return base.SynchronousData(DataModel);
        }


        /// <summary>
        /// 获取代码资源信息
        /// 用于代码生成
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(Model.ExportModel.ElementModel DataModel)
        {
            // Returns a single-element list holding one service built from the exported model.
            var result = new List<ICodeResourceService>();
            var service = new ResourceService(DataModel);
            result.Add(service);
            return result;
        }

        public class ResourceService : IPyCodeResourceService, IExecuteComponent
        {
            private Model.ExportModel.ElementModel dataModel;
            public ResourceService(Model.ExportModel.ElementModel DataModel)
            {
                // Every key of the argument is copied through ObjHelper.SetProperty, so the
                // service has its own ElementModel instance.
                dataModel = new Model.ExportModel.ElementModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Always built from Guid and Name only; the varManageService argument is not
                // consulted.
                return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid,
                    dataModel.Name);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // Both snippet methods return null, so this component adds no generated text of
                // its own.
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            /// <summary>
            /// Neither list is assigned in this class, so both read as null.
            /// </summary>
            public List<Model.CodeGeneratorModels.LibResource> DependentLibs { get; private set; }
            public List<Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }
        }
    }

}
