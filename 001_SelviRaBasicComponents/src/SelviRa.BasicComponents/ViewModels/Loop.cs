/*
 * Defines a loop block for the visual designer and the service that hands it to code generation.
 * The constructor takes the view and setting templates from a resource dictionary, which the
 * static constructor loads once for all instances, and sets the block's linking and sizing flags.
 * ExportProperties turns the block into a LoopModel, and GetCodeResourceServices wraps such an
 * exported model in a ResourceService. That service emits no import or logic text of its own and
 * only reports a while-loop block identified by the element's Guid and Name.
 */
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 循环:while true:
    /// 
    /// </summary>
    public class Loop : LoopBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        /// <summary>
        /// Shared by every Loop instance and filled once by the static constructor, so each new
        /// block only does key lookups.
        /// </summary>
        private static ResourceDictionary templateDic;
        static Loop()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        public Loop()
        {
            // The as-casts yield null instead of throwing if a key is absent from the dictionary
            // or holds something other than a ControlTemplate.
            ViewTemplate = templateDic["LoopViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["LoopSettingTemplate"] as ControlTemplate;
            IsLink = true;
            IsResize = true;
            IsShowBorder = true;
            IsUnique = false;
            IsDoubleClickOpen = false;
        }
        public override void RefreshNotification(EditorItemBase designItem, SelviRa.Model.Enums.RefreshTypes refreshType = Model.Enums.RefreshTypes.Default)
        {
            base.RefreshNotification(designItem, refreshType);
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The incoming dataModel argument is not used; a fresh LoopModel is always created and
            // handed to the base class to fill.
            var exportData = new LoopModel();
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
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        public override bool DeleteItemCheckTarget(ILogicDesignItem deleteItem)
        {
            return base.DeleteItemCheckTarget(deleteItem);
        }

        /// <summary>
        /// 粘贴时如果替换了Guid需要更新相关联对象的Guid
        /// </summary>
        public override void ReplaceRelativeIds(Dictionary<string, string> map)
        {
            base.ReplaceRelativeIds(map);
        }

        /// <summary>
        /// 获取代码资源信息
        /// 用于代码生成
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // One service per call, built from the exported model passed in rather than from this
            // view model's live properties.
            var service = new ResourceService(DataModel);
            return new List<ICodeResourceService> { service };
        }

        public class ResourceService : IPyCodeResourceService, IWhileLoopContentComponent
        {
            /// <summary>
            /// A separate ElementModel, filled key by key from the constructor argument, so the
            /// service holds its own model instance.
            /// </summary>
            private ElementModel dataModel;
            public List<Model.CodeGeneratorModels.LibResource>
                DependentLibs { get; private set; }
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new Model.ExportModel.ElementModel();
                // Each key of the exported model is written to the same key on the new model
                // through ObjHelper.SetProperty.
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // No code string is passed, so the reported block carries only the element's Guid
                // and Name.
                return new Interfaces.CodeGenerator.WhileLoopBlockResourceModel(dataModel.Guid,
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
            /// DependentLibs and InternalVariables are never assigned in this class, so both read
            /// as null.
            /// </summary>
            public List<Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }
        }
    }

}
