/*
 * Lets the user pick one received UDP message from a related controller's receive list, then
 * exports that choice and generates Python code that registers a receive handler and copies the
 * message's signals into a variable. The Msgs getter finds the controller whose Guid equals
 * RelevanceControllerGuid, deserializes its "recvMsgsJson" attribute into recvMsgs and builds one
 * view model per message. Setting SelectMsg records selectMsgGuid and looks up the variable with
 * the same Guid. ExportProperties reloads recvMsgs and packs the chosen message into a
 * UdpMsgRecvModel, which GetCodeResourceServices hands to ResourceService to produce the code
 * snippets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using SelviRa.Core.Helpers;
using SelviRa.Core.ViewModels;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.TreeNode;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.UDPComponents.Models.ExportModel;
using Newtonsoft.Json;
using Prism.Regions;
using System.Windows;
using System.Reflection;

namespace SelviRa.UDPComponents.ViewModels
{
    /// <summary>
    /// 职能：Json 转 逻辑功能模块，点击编辑此模块
    /// </summary>
    partial class UdpMsgRecv : InvokableBase
    {
        /// <summary>
        /// Pack URI of the style dictionary that holds this component's view and setting templates.
        /// </summary>
        private const string TemplateUri =
            "pack://application:,,,/SelviRa.UDPComponents;component/Resource/Styles/UDPComponentsStyles.xaml";

        ILogicDesignItem fatherController;

        /// <summary>
        /// Static, so the dictionary is loaded once by the static constructor and every instance
        /// reads its templates from it.
        /// </summary>
        private static ResourceDictionary templateDic;

        /// <summary>
        /// Not serialized with the component, because the Msgs getter and ExportProperties rebuild
        /// it from the controller's JSON attribute.
        /// </summary>
        [JsonIgnore]
        public List<MsgUDP> recvMsgs { get; set; }

        static UdpMsgRecv()
        {
            templateDic = new ResourceDictionary
            {
                Source = new Uri(TemplateUri)
            };
        }

        public UdpMsgRecv() : base()
        {
            ViewTemplate = templateDic["UdpMsgRecvViewTemplate"] as ControlTemplate;
            // SettingTemplate and ComplexSettingTemplate both use the
            // "UdpMsgRecvComplexSettingTemplate" key.
            SettingTemplate = templateDic["UdpMsgRecvComplexSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["UdpMsgRecvComplexSettingTemplate"] as ControlTemplate;
            Width = 55;
            Height = 55;
            IsResize = false;
            IsShowBorder = false;
            //初始化设置为执行组件
            this.TriggerType = TriggerTypeEnum.OnlySend;
        }
        /// <summary>
        /// Saved key of the chosen message; the same value is matched against variable Guids in
        /// SelectMsg, GetVariableChangeList and CheckError.
        /// </summary>
        public string selectMsgGuid;
        List<ComboBoxItemTreeNode> items;
        private string _VariableGuid;
        public string VariableGuid
        {
            get { return _VariableGuid; }
            set
            {
                // ExportProperties falls back to this value when VariableItem is null.
                SetProperty(ref _VariableGuid, value); 
            }
        }
        private VariableInfoModel _VariableItem;
        public VariableInfoModel VariableItem
        {
            get { return _VariableItem; }
            set
            {
                SetProperty(ref _VariableItem, value);
            }
        }
        /// <summary>
        /// One collection instance is reused; the getter clears and refills it on every read.
        /// </summary>
        private ObservableCollection<MsgDataInfoViewModel> msgs = new ObservableCollection<MsgDataInfoViewModel>();
        [JsonIgnore]
        public ObservableCollection<MsgDataInfoViewModel> Msgs
        {
            get
            {
                // Each read rebuilds the list from the controller's current data. If LogicDesign
                // is null or no controller matches, the caller gets an empty collection.
                msgs.Clear();
                if (this.LogicDesign != null)
                {
                    fatherController =
                    this.LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();
                    if (fatherController != null)
                    {
                        string json = (string)fatherController.GetAttribute("recvMsgsJson");
                        recvMsgs = JsonConvert.DeserializeObject<List<MsgUDP>>(json);
                        if (recvMsgs != null)
                        {
                            foreach (var recvMsg in recvMsgs)
                            {
                                // Messages with no signals are left out, so a message with zero
                                // entries in SignalInMsgs never appears for selection.
                                if(recvMsg.msg.SignalInMsgs.Count>0)
                                {
                                    MsgDataInfoViewModel msgViewModel =new MsgDataInfoViewModel(recvMsg.msg, this);
                                    msgs.Add(msgViewModel);
                                    // Restores the selection after a rebuild by matching the saved
                                    // Guid, so a reloaded component shows its earlier choice
                                    // again.
                                    if(selectMsgGuid==recvMsg.msg.Guid)
                                    {
                                        SelectMsg = msgViewModel;
                                    }
                                }

                            }
                        }
                    }

                }

                return msgs;
            }
            set
            {
                if (value != msgs)
                {
                    msgs = value;
                    this.RaisePropertyChanged("Msgs");
                }
            }
        }
        private string _msgName = "";
        public string msgName
        {
            get { return _msgName; }
            set
            {
                if (_msgName != value)
                {
                    _msgName = value;
                    this.RaisePropertyChanged(nameof(msgName));
                }

            }
        }
        private MsgDataInfoViewModel selectMsg;
        [JsonIgnore]
        public MsgDataInfoViewModel SelectMsg
        {
            get { return selectMsg; }
            set
            {
                // Null is ignored, so the selection cannot be cleared through this setter;
                // assigning the same instance does nothing.
                if (selectMsg != value && value != null)
                {
                    selectMsg = value;
                    selectMsgGuid = selectMsg.Guid;
                    // Writes the backing field directly and raises the change itself, skipping
                    // msgName's equality check.
                    _msgName = selectMsg.Name;
                    this.RaisePropertyChanged(nameof(msgName));
                    // Looks for variables whose Guid equals the message Guid. If several match,
                    // the last one wins; if none match, VariableItem keeps its earlier value.
                    var variables = this.LogicDesign.GetVariables(true, true);
                    foreach (VariableInfoModel variable in variables)
                    {
                        if (variable.Guid == selectMsgGuid)
                        {
                            VariableItem = variable;
                            this.RaisePropertyChanged(nameof(VariableItem));
                        }
                    }

                    this.RaisePropertyChanged(nameof(SelectMsg));
                }
            }
        }
        #region 重载方法

        /// <summary>
        /// 获取组件所需的变量变动关联集合
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {

            // Adding the message Guid makes the component react to changes of that variable; an
            // empty or null Guid is not added.
            var variableGuidList = base.GetVariableChangeList(Keys);
            if (!String.IsNullOrEmpty(selectMsgGuid))
            {
                variableGuidList.Add(selectMsgGuid);
            }
                

            return variableGuidList;
        }

        /// <summary>
        /// 模型转化
        /// </summary>
        /// <param name="dataModel">执行模块的导出参数</param>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // Reloads recvMsgs so the export uses the controller's current list rather than
            // whatever the last Msgs read left behind.
            if (this.LogicDesign != null)
            {
                fatherController =
                this.LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();
                if (fatherController != null)
                {
                    string json = (string)fatherController.GetAttribute("recvMsgsJson");
                    recvMsgs = JsonConvert.DeserializeObject<List<MsgUDP>>(json);
                }
            }    
            var resultModel = new UdpMsgRecvModel();
            base.ExportProperties(resultModel);
            if (recvMsgs != null)
            {
                foreach (MsgUDP recvMsg in recvMsgs)
                {
                    // Takes the first message with the saved Guid; if none matches, recvMsg is
                    // left unset on the result.
                    if (recvMsg.msg.Guid == selectMsgGuid)
                    {
                        resultModel.recvMsg = recvMsg;
                        break;
                    }
                }
            }
            resultModel.selectMsgGuid = selectMsgGuid;
            // When VariableItem has not been resolved but a VariableGuid is already present, that
            // Guid is kept. Otherwise VariableItem's Guid is used, or null if it is also missing.
            if (VariableGuid!=null&&VariableItem == null)
            {
                resultModel.VariableGuid = VariableGuid;
            }
            else
            {
                resultModel.VariableGuid = VariableItem?.Guid;
            }
            // Null when LogicDesign is null or no controller matches; otherwise it equals
            // RelevanceControllerGuid.
            resultModel.fatherGuid = this.LogicDesign?.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault()?.Guid;
            return resultModel;
        }
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
            // The checks run in order and each assignment overwrites the last, so the last failing
            // check sets the text. For example, with a variable chosen but a selectMsgGuid that no
            // longer matches any variable, the result is the "does not exist or was deleted"
            // message.
            if (string.IsNullOrEmpty(VariableGuid)&&VariableItem == null)
            {
                this.ErrorText = ("未选择消息");
            }
            if (string.IsNullOrEmpty(selectMsgGuid))
            {
                this.ErrorText = ("未选择消息");
            }
            else if (this.LogicDesign.GetVariables(true, true).Where(x => x.Guid == selectMsgGuid).
                FirstOrDefault() == null)
              this.ErrorText = ("选择的消息不存在或被删除，请重新选择");
            // The collected text is passed on, so the base check works on this component's result.
            return base.CheckError(this.ErrorText);
        }
        /// <summary>
        /// 创建生成资源代码服务。
        /// </summary>
        /// <param name="DataModel">组件导出的数据模型。</param>
        /// <returns>List&lt;ICodeResourceService&gt;。</returns>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var resource = new List<ICodeResourceService>();
            // Each call creates a new service built from the given exported model.
            ResourceService udpComponentService = new ResourceService(DataModel);
            resource.Add(udpComponentService);
            return resource;
        }
        #endregion
        /// <summary>
        /// UDP 组件代码生成
        /// </summary>
        public partial class ResourceService : IPyCodeResourceService
        {
            UdpMsgRecvModel dataModel;
            public ResourceService(ElementModel DataModel)
            {
                // Copies each field by name from the exported ElementModel through
                // ObjHelper.GetProperty, so code generation works only from exported data and not
                // from the live view model.
                dataModel= new UdpMsgRecvModel();
                dataModel.Guid = DataModel.Guid;
                dataModel.Name = DataModel.Name;
                dataModel.msgDataBindingEditInfo = ObjHelper.GetProperty<MsgDataBindingEditInfo>(DataModel, "msgDataBindingEditInfo");
                dataModel.recvMsg = ObjHelper.GetProperty<MsgUDP>(DataModel, "recvMsg");
                dataModel.fatherGuid = ObjHelper.GetProperty<string>(DataModel, "fatherGuid");
                dataModel.selectMsgGuid = ObjHelper.GetProperty<string>(DataModel, "selectMsgGuid");
                dataModel.VariableGuid = ObjHelper.GetProperty<string>(DataModel, "VariableGuid");
            }

            /// <summary>
            /// 获取本次依赖资源
            /// </summary>
            public List<LibResource> DependentLibs
            {
                get;set;
            }
            /// <summary>
            /// 获取事件函数块代码文档模型。
            /// </summary>
            /// <param name="varManageService">变量管理服务。</param>
            /// <returns>EventBlockResourceModel。</returns>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a management service, only Guid and Name go into the block and no code
                // is produced.
                if (varManageService is null)
                    return new EventBlockResourceModel(dataModel.Guid, dataModel.Name);

                // Both snippets are indented one level before they are placed in the event block.
                var eventFunctionRegistCode = varManageService.Indent(GetEventFunctionRegistCode(varManageService), 1);
                var logicCodeSnippet = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new EventBlockResourceModel(dataModel.Guid, dataModel.Name, eventFunctionRegistCode, logicCodeSnippet);
            }

            /// <summary>
            /// 获取事件函数注册代码片段。
            /// </summary>
            /// <param name="varManageService">变量管理服务。</param>
            /// <returns>String。</returns>
            public string GetEventFunctionRegistCode(ICodeManagementService varManageService)
            {
                string tabSig = CodeSnippetSpaceStringHelper.tabSig;
                string varName = varManageService.GetVarName(dataModel.fatherGuid);
                var comMsg = dataModel.recvMsg;
                // Python boolean literals, since the generated call is Python.
                string isMulticast = "False";
                if (comMsg.isMulticast)
                    isMulticast = "True";
                // The decode callback is the unpack member of the variable named for
                // GenIcdGuid(selectMsgGuid).
                var lambdaStr = varManageService.GetVarName(CodeGenerator.Core.CodeGeneratorCoreHelper.GenIcdGuid(dataModel.selectMsgGuid))+".unpack";
                // The result takes the form
                // varName.setRecvMsg(port,True|False,"ip",eventCall,decoder). For example, with a
                // controller variable udp1, port 5000 and no multicast, the call starts
                // udp1.setRecvMsg(5000,False,…).
                return $"{varName}.setRecvMsg({comMsg.dstPort},{isMulticast},\"{comMsg.multicastIp}\",eventCall,{lambdaStr})";
            }
            /// <summary>
            /// 获取执行组件的逻辑片段
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                MsgUDP comMsg = dataModel.recvMsg;

                string bindCode = "";
                // Binding code is produced only when a VariableGuid was exported; otherwise the
                // snippet is an empty string.
                if (dataModel.VariableGuid != null)
                {
                    MsgDataInfo msg = comMsg.msg;
                    int i = 0;
                    foreach (SignalInMsg signal in msg.SignalInMsgs)
                    {

                        // For each signal, SetValueCode receives the signal, the ICD variable
                        // name, the message variable name and the signal's position i (0, 1, 2,
                        // …). The snippets are appended with no separator added here.
                        bindCode += (SelviRa.CodeGenerator.Core.CodeGeneratorCoreHelper.SetValueCode(signal, varManageService.GetVarName(SelviRa.CodeGenerator.Core.CodeGeneratorCoreHelper.GenIcdGuid(msg.Guid)), varManageService.GetVarName(msg.Guid),i));
                        i++;
                    }

                    return bindCode;

                }

                return bindCode;
            }
        }
    }
}
