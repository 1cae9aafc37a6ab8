/*
 * Interrupt is a linkable design component drawn as a fixed 52 by 52 borderless element. Its view
 * and setting templates come from a resource dictionary shared by all instances. Export, search,
 * link checks and data synchronization all pass straight through to InvokableBase. For code
 * generation it supplies exactly one resource service. That service keeps its own ElementModel
 * built from the element's data and turns it into a BreakBlockResourceModel, and it contributes no
 * import or logic code.
 */
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.Interfaces;
using Prism.Commands;
using Newtonsoft.Json;
using System.Collections.Generic;
using ElementModel = SelviRa.Model.ExportModel.ElementModel;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 循环的执行组件，中断循环
    /// </summary>
    public class Interrupt : InvokableBase
    {
        #region -------------------其他--------------------------

        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/BasicComponentsStyles.xaml";
        static ResourceDictionary templateDic;
        /// <summary>
        /// Loads the dictionary a single time for the type. An unresolved URI would fail type
        /// initialization before any Interrupt can be constructed.
        /// </summary>
        static Interrupt()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public Interrupt()
        {
            // A missing entry, or one that is not a ControlTemplate, leaves the template null
            // because of the "as" cast.
            ViewTemplate = templateDic["InterruptViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["InterruptSettingTemplate"] as ControlTemplate;
            ComponentStyle = SelviRa.Core.Helpers.ComponentViewStyle.Default;
            IsLink = true;
            IsResize = true;
            IsShowBorder = false;
            IsUnique = false;
            Width = 52;
            Height = 52;
            IsDoubleClickOpen = false;
            TargetLineCountLimit = 0;
        }

        /// <summary>
        /// 导出属性
        /// </summary>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            return base.ExportProperties(dataModel);
        }

        /// <summary>
        /// 通过关键字搜索是否包含关键字
        /// </summary>
        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        /// <summary>
        /// 检查是否可以作为目标关联
        /// </summary>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item); ;
        }

        /// <summary>
        /// 检查作为目标是否可以被关联
        /// </summary>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }
        #endregion

        #region 服务类

        /// <summary>
        /// 获取脚本编译服务
        /// </summary>

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Builds a new service on every call from the DataModel passed in, not from this
            // instance's own state.
            var list = new List<ICodeResourceService>();
            list.Add(new ResourceService(DataModel));
            return list;
        }

        /// <summary>
        /// Serves as both the generic code resource service and the source of the break block
        /// model.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, IGetBreakBlockResourceModel
        {
            private ElementModel dataModel;

            public ResourceService(ElementModel eleModel)
            {
                // Fills a fresh ElementModel one key at a time instead of keeping the eleModel
                // reference. A null eleModel throws at the Keys access.
                dataModel = new ElementModel();
                foreach (var key in eleModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, eleModel[key]);
                }
            }

            #region 代码生成器接口

            public List<LibResource> DependentLibs { get; private set; }

            public List<SelviRa.Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }
            #endregion

            #region 接口预留

            /// <summary>
            /// Creates the break block from the copied model's Guid and Name. varManageService is
            /// not consulted.
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService) => new BreakBlockResourceModel(dataModel.Guid, dataModel.Name);

            /// <summary>
            /// Returns null, so this service adds no import code.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService) => null;

            /// <summary>
            /// Returns null, so no logic code is produced here, and the break is represented only
            /// by the block model.
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService) => null;
            #endregion
        }
        #endregion
    }
}
