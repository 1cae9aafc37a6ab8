/*
 * Defines a design-time component that shows a message to the user and turns its title, text and
 * display mode into Python code. ExportProperties writes these settings into a UserTipsModel.
 * GetCodeResourceServices passes an exported model to the nested ResourceService, which rebuilds a
 * UserTipsModel from its keys. The generated code fills a SendMsgData dict and assigns RecvMsgData
 * from either the popup call or the show-tips call that the code service provides, chosen by
 * TipRunMode.
 */
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.UserOperationComponents.Models.ExportModel;
using SelviRa.UserOperationComponents.Utilitys;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelviRa.Model.InnerModel;

namespace SelviRa.UserOperationComponents.ViewModels
{
    public class UserTips : InvokableBase
    {
        private VarInputMode _inputMode = VarInputMode.Manual;
        public VarInputMode InputMode { get { return _inputMode; } set { SetProperty(ref _inputMode, value); } }

        private VarInputMode _inputMode2 = VarInputMode.Manual;
        public VarInputMode InputMode2 { get { return _inputMode2; } set { SetProperty(ref _inputMode2, value); } }

        private const string TemplateUri = "pack://application:,,,/SelviRa.UserOperationComponents;component/Resource/Styles/UserOperationComponentsStyles.xaml";

        /// <summary>
        /// Loaded once for the type and shared by all instances, read from the same resource file
        /// that UserInput uses.
        /// </summary>
        private static ResourceDictionary templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };

        public UserTips()
        {
            ViewTemplate = templateDic["UserTipsViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UserTipsSettingTemplate"] as ControlTemplate;
            // The complex settings view reuses the simple settings template, and an entry that is
            // not a ControlTemplate becomes null through the as cast.
            ComplexSettingTemplate = templateDic["UserTipsSettingTemplate"] as ControlTemplate;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
            this.ComponentStyle = ComponentViewStyle.展示列表;
        }

        private string _tipContext;

        public string TipContext
        {
            get => _tipContext;
            set => SetProperty(ref _tipContext, value);
        }

        private string _tipContent;

        public string TipContent
        {
            get => _tipContent;
            set => SetProperty(ref _tipContent, value);
        }

        private TipRunMode _tipRunMode;

        public TipRunMode TipRunMode
        {
            get => _tipRunMode;
            set => SetProperty(ref _tipRunMode, value);
        }

        #region Json导出
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The argument is not used, and a new UserTipsModel gets the base class's common
            // properties first and then the tip fields.
            var tmpDataModel = new UserTipsModel();
            base.ExportProperties(tmpDataModel);
            tmpDataModel.TipContent = this.TipContent;
            tmpDataModel.TipContext = this.TipContext;
            // Exported as an int, which ResourceService reads back and compares against
            // TipRunMode.弹窗.
            tmpDataModel.TipRunMode = (int)this.TipRunMode;
            return tmpDataModel;
        }
        #endregion

        #region 搜索
        /// <summary>
        /// 搜索func实现
        /// </summary>
        /// <param name="Keyword"></param>
        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }
        #endregion

        #region 连接规则
        /// <summary>
        /// 可连接目标检查
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }


        /// <summary>
        /// ///被动链接检查
        /// </summary>
        /// <param name="item"></param>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }
        #endregion

        /// <summary>
        /// 数据同步
        /// </summary>
        /// <param name="DataModel"></param>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        #region 组件转代码
        /// <summary>
        /// Json转代码
        /// </summary>
        /// <param name="DataModel"></param>
        /// <returns></returns>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> resources = new List<ICodeResourceService>();
            ResourceService resourceService = new ResourceService(DataModel);
            resources.Add(resourceService);
            return resources;
        }


        public class ResourceService : IPyCodeResourceService, IGetBlockResourceModel, IExecuteComponent
        {
            UserTipsModel dataModel;

            public ResourceService(ElementModel DataModel)
            {
                dataModel = new UserTipsModel();

                // Copies each key of the exported element onto the matching property of a fresh
                // model.
                foreach (string key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }

                // Read again as an int, since GetLogicCodeSnippet compares it as a number.
                dataModel.TipRunMode = ObjHelper.GetProperty<int>(DataModel, "TipRunMode"); 
            }

            /// <summary>
            /// Settable, unlike the other members, and it stays null unless a caller assigns it.
            /// </summary>
            public List<LibResource> DependentLibs { get ; set ; }

            public List<VariableInfoModel> InternalVariables => null;

            /// <summary>
            /// The explicit implementation for IInternalVariables also returns null, so the class
            /// view and the interface view both report no internal variables.
            /// </summary>
            List<VariableInfoModel> IInternalVariables.InternalVariables => null;

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // With no code service, the block carries only the guid and name, with null code.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);

                }
                // The logic snippet is indented one level by the service before being wrapped with
                // the component's guid and name.
                string rtnStr = varManageService.Indent(this.GetLogicCodeSnippet(varManageService), 1);

                return new BlockResourceModel(dataModel.Guid, dataModel.Name, rtnStr);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return "";
            }


            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                string topVariableCode = "";
                // The title and text are escaped with PythonString.Escape and placed in double
                // quotes, and lines end with CRLF.
                topVariableCode += "SendMsgData = {}\r\nSendMsgData['Title']=\"" + PythonString.Escape(dataModel.TipContext) + "\"\r\nSendMsgData['Tips']=\"" + PythonString.Escape(dataModel.TipContent) + "\"";
                topVariableCode += "\r\n";
                string rtnStr = "";

                // TipRunMode.弹窗 selects the popup call, and every other value falls through to the
                // show-tips call.
                if (dataModel.TipRunMode == (int)TipRunMode.弹窗)
                {
                    rtnStr = topVariableCode + "RecvMsgData=" + varManageService.GetPopupMsgFuncCode("SendMsgData");
                }
                else
                {
                    rtnStr = topVariableCode + "RecvMsgData=" + varManageService.GetShowTipsFuncCode("SendMsgData");
                }

                return rtnStr;
            }
        }

        #endregion
    }
}
