/*
 * Represents a condition-branch element on top of SwitchBase. It loads its view template from a
 * shared resource dictionary and exports its cases into an IfElseModel. For code generation it
 * supplies a resource service whose block carries only the element's Guid and Name.
 */
using SelviRa.BasicComponents.Models.ExportModel;
using System;
using System.Collections.Generic;
using SelviRa.Toolkit.ViewMdoels;
using System.Linq;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Core;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using System.Windows;
using System.Windows.Controls;
using ElementModel = SelviRa.Model.ExportModel.ElementModel;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 条件判断结构
    /// </summary>
    public class IfElse : SwitchBase
    {
        #region -------------------其他--------------------------
        /// <summary>
        /// Pack URI of the resource dictionary that holds this element's view template.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        static ResourceDictionary templateDic;
        static IfElse()
        {
            // The dictionary is loaded once per type, and every instance reads from it.
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public IfElse()
        {
            // Only the view template is set here.
            ViewTemplate = templateDic["IfElseViewTemplate"] as ControlTemplate;
            Width = 350;
            Height = 150;
        }


        /// <summary>
        /// 导出属性
        /// </summary>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var model = new IfElseModel();
            // The cases are added to model after the base call, but the method returns the base
            // call's result. They therefore appear in the export only when that result is the
            // model passed in.
            var data = base.ExportProperties(model);

            model.CaseList = new List<CaseModel>();
            foreach (var item in CaseList)
            {
                // Each case is copied into a new CaseModel with five fields, so the export holds
                // no view objects.
                model.CaseList.Add(new CaseModel() { Guid = item.Guid, CaseValue = item.CaseValue, Index = item.Index, IsDefault = item.IsDefault, Tag = item.Tag });
            }

            return data;
        }
        #endregion

        #region 服务类

        /// <summary>
        /// 获取脚本编译服务
        /// </summary>

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var rs = new ResourceService(DataModel);
            return new List<ICodeResourceService>() { rs };
        }

        public class ResourceService : IPyCodeResourceService, IGetBlockResourceModel
        {
            private ElementModel dataModel;

            public ResourceService(ElementModel DataModel)
            {
                // Copies every key into a new ElementModel, so later key changes on the source do
                // not reach the service.
                dataModel = new ElementModel();
                foreach (var key in DataModel.Keys)
                {
                    dataModel[key] = DataModel[key];
                }

            }
            #region 代码生成器接口

            public List<LibResource> DependentLibs { get; private set; }

            public List<SelviRa.Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }
            #endregion

            #region 接口预留
            /// <summary>
            /// The block has a Guid and Name but no code snippet.
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService) => new BlockResourceModel(dataModel.Guid, dataModel.Name);
            public string GetImportCodeSnippet(ICodeManagementService varManageService) => null;
            public string GetLogicCodeSnippet(ICodeManagementService varManageService) => null;
            #endregion
        }
        #endregion
    }
}
