/*
 * Defines the end block tied to a GarnoNex controller and the Python line it adds to generated
 * code. The exported model stores the controller's Guid as fatherGuid. The nested ResourceService
 * rebuilds that model from the data dictionary. Depending on the number in
 * DdsConvertGarnonexConfig.txt, it emits either a StopCaptrue call with a stop configuration or a
 * StopMonitor call on the controller's variable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using SelviRa.DranoLix.Models.ExportModel;

namespace SelviRa.DranoLix.ViewModels
{
    class GarnoNexEnd : InvokableBase
    {
        #region 代码模板样式
        private const string TemplateUri = "pack://application:,,,/SelviRa.DranoLix;component/Resource/Styles/DranoLixStyles.xaml";
        private static ResourceDictionary templateDic;

        /// <summary>
        /// Loads the style dictionary once, and all instances share it.
        /// </summary>
        static GarnoNexEnd()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        #endregion
        #region 当前类主体
        public GarnoNexEnd()
        {
            this.ViewTemplate = templateDic["GarnoNexEndViewTemplate"] as ControlTemplate;
            this.SettingTemplate = templateDic["GarnoNexEndSettingTemplate"] as ControlTemplate;

            IsDoubleClickOpen = false;//不允许双击打开设置界面
            ComponentStyle = Core.Helpers.ComponentViewStyle.VerySmall;
            //不可操作宽度与高度
            IsResize = false;
        }

        /// <summary>
        /// fatherGuid links this block to its controller. The StopMonitor code asks the code
        /// management service for the variable name registered under that Guid.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            GarnoNexEndModel endModel = new GarnoNexEndModel();//该类型数据需要记录变量地址

            base.ExportProperties(endModel);
            endModel.fatherGuid = RelevanceControllerGuid;
            return endModel;
        }
        #endregion
        #region 资源引用
        public class ResourceService : IPyCodeResourceService, IGetBlockResourceModel, IExecuteComponent, ILogicCodeSnippet
        {
            GarnoNexEndModel dataModel;

            public List<LibResource> DependentLibs { get; } = new List<LibResource>();

            public List<Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; } = new List<Model.InnerModel.VariableModel.VariableInfoModel>();

            /// <summary>
            /// DataModel must be a Dictionary&lt;string, object&gt;. Every key is copied onto a
            /// fresh GarnoNexEndModel, then fatherGuid is read again explicitly.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {

                this.dataModel = new GarnoNexEndModel();//该类型数据需要记录变量地址
                foreach (var key in ((Dictionary<string, object>)DataModel).Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, ((Dictionary<string, object>)DataModel)[key]);
                }
                dataModel.fatherGuid = ObjHelper.GetProperty<string>(DataModel, nameof(dataModel.fatherGuid));
            }
            /// <summary>
            /// Parses the same way as the controller: the number after '=' on the fourth line of
            /// the config file, or 0 on any failure.
            /// </summary>
            public int ReadConvertConfig()
            {
                int ConvertCurrentType = 0;
                try
                {
                    var lines = System.IO.File.ReadAllLines("DdsConvertGarnonexConfig.txt");
                    var TempCurrentStr = lines[3].ToString().Split(new char[] { '=' })[1];
                    ConvertCurrentType = int.Parse(TempCurrentStr.Trim(' '));
                }
                catch (Exception)
                {
                }
                return ConvertCurrentType;
            }
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service, the block is registered with no code.
                // Otherwise the logic snippet is indented one level so it sits inside the
                // generated block.
                if (varManageService == null)
                {
                    //官方文档，只在代码块中融入代码片段，对代码自定义格式依赖小
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }

                var codeSnippetStr = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);

                return new BlockResourceModel(
                   dataModel.Guid
                   , dataModel.Name
                   , codeSnippetStr
                   );
            }
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return "";
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // The stop request carries an empty topic list. Newtonsoft writes double-quoted
                // JSON, so the text can sit inside the single-quoted Python string below.
                string stopConfigJson = JsonConvert.SerializeObject(new GarnoNexAnalysisorConfig()
                {
                    AutoTestAnalysisorOp = AutoTestAnalysisorOp.stop,
                    CaptureTopicNames = new List<string>()
                });
                string Content = "";
                int convertCurrentType = ReadConvertConfig();
                // Convert or Both emits the capture stop call, ending in CRLF. Any other number
                // falls back to StopMonitor on the variable named for fatherGuid.
                if (convertCurrentType == (int)ConvertCurrent.Convert || convertCurrentType == (int)ConvertCurrent.Both)
                {
                    Content = "WINDHOVER_GarnonexController.StopCaptrue('" + stopConfigJson + "')" + "\r\n";
                }
                else
                {
                    //看门狗结束代码,原代码
                    Content = varManageService.GetVarName(dataModel.fatherGuid) + ".StopMonitor(True,[])";
                }
               
                return Content;
            }
        }
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> lstResourceServices = new List<ICodeResourceService>();
            ResourceService codeResourceService = new ResourceService(DataModel);
            lstResourceServices.Add(codeResourceService);
            return lstResourceServices;
        }
        #endregion
    }
}
