/*
 * A logic-design element that picks one UDP message from its parent controller, binds values to
 * that message's signals, and produces Python code that encodes and sends it. The parent is found
 * by RelevanceControllerGuid in LogicDesign.TotalInvItems, and its "sendMsgsJson" attribute is
 * deserialized into sendMsgs whenever DataMsgEditorViewModel is read or the element is exported.
 * The editor writes into msgDataBindingEditInfo, which OkCommand rebuilds and which CheckError and
 * GetVariableChangeList read. ExportProperties packs the selection, the bindings and the
 * controller guid into a UdpMsgSendModel, and ResourceService reads those values back by property
 * name to build the code.
 */
using Prism.Commands;
using SelviRa.CodeGenerator.Core;
using SelviRa.Model.Attributes;
using SelviRa.Core.Helpers;
using SelviRa.Core.ViewModels;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Windows;
using SelviRa.UDPComponents.Models.ExportModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UDPComponents.ViewModels
{
    class UdpMsgSend : InvokableBase
    {
        /// <summary>
        /// Pack URI of the XAML resource dictionary that holds the view and setting templates for
        /// this element.
        /// </summary>
        const string TemplateUri = @"pack://application:,,,/SelviRa.UDPComponents;component/Resource/Styles/UDPComponentsStyles.xaml";
        ILogicDesignItem fatherController;
        /// <summary>
        /// Shared by all instances: the static constructor loads the dictionary once, so each new
        /// element only looks up its templates by key.
        /// </summary>
        static ResourceDictionary templateDic;
        static UdpMsgSend()
        {
            templateDic = new ResourceDictionary()
            {
                Source = new System.Uri(TemplateUri)
            };
        }
        [JsonIgnore]
        public List<MsgUDP> sendMsgs { get; set; }
        /// <summary>
        /// Takes the templates from the shared dictionary. A missing key gives null, because "as"
        /// is used instead of a cast.
        /// </summary>
        public UdpMsgSend() : base()
        {
            ViewTemplate = templateDic["UdpMsgSendViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UdpMsgSendComplexSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["UdpMsgSendComplexSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.Base;
            IsResize = false;
        }
        /// <summary>
        /// Selected message guid, hex payload, data type and per-signal bindings. It is exported as
        /// is and drives code generation.
        /// </summary>
        public MsgDataBindingEditInfo msgDataBindingEditInfo = new MsgDataBindingEditInfo();
        private MsgDataBindingEditorViewModel dataMsgEditorViewModel;
        /// <summary>
        /// 信号绑定界面
        /// </summary>
        [JsonIgnore, CloneParameter(CloneMode.None)]
        public MsgDataBindingEditorViewModel DataMsgEditorViewModel
        {
            // Every read rebuilds the editor from the controller's current messages, so a bound
            // view always sees fresh data. The previous editor instance is dropped.
            get 
            { 
                loadIcdMsgs();
                return dataMsgEditorViewModel; 
            }
            set 
            { 
                dataMsgEditorViewModel = value;
                RaisePropertyChanged(nameof(DataMsgEditorViewModel));
            }
        }

        private string selectMsgName;

        /// <summary>
        /// 选择的消息名称
        /// </summary>
        public string SelectMsgName
        {
            get { return selectMsgName; }
            set { SetProperty(ref selectMsgName, value); }
        }

        /// <summary>
        /// Builds the editor's message list. If there is no LogicDesign or no matching controller,
        /// the editor is still created, but with an empty list.
        /// </summary>
        private void loadIcdMsgs()
        {
            var msgViewModels = new System.Collections.ObjectModel.ObservableCollection<MsgDataInfoViewModel>();

            if (LogicDesign != null)
            {
                fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();
                if (fatherController != null)
                {
                    // The controller keeps its send messages as a JSON string. A null or empty
                    // string makes sendMsgs null, and the loop is then skipped.
                    string jsonData = (string)fatherController.GetAttribute("sendMsgsJson");

                    sendMsgs = JsonConvert.DeserializeObject<List<MsgUDP>>(jsonData);
                    if(sendMsgs != null)
                    {
                        foreach (var item in sendMsgs)
                        {
                            // Messages with no signals are left out, so only messages that have
                            // something to bind appear in the editor.
                            if (item.msg.SignalInMsgs.Count > 0)
                            {
                                msgViewModels.Add(new MsgDataInfoViewModel(item.msg, this));
                            }
                        }
                    }                    
                }
            }
         
            // The editor gets the same msgDataBindingEditInfo instance, so the selection it makes
            // lands directly in this element's state.
            dataMsgEditorViewModel = new MsgDataBindingEditorViewModel(msgDataBindingEditInfo, msgViewModels, this);

            // Keeps the displayed name in step with the editor's current selection; it is null
            // when nothing is selected.
            SelectMsgName = dataMsgEditorViewModel.SelectMsg?.Name;
        }

        private VariableInfoModel _VarialbeItem;
        /// <summary>
        /// 选择变量的显示信息
        /// </summary>
        public VariableInfoModel VarialbeItem
        {
            get { return _VarialbeItem; }
            set { SetProperty(ref _VarialbeItem, value); }
        }

        /// <summary>
        /// The selected message guid is matched against the design's variables, not against
        /// sendMsgs. Setting it also refreshes VarialbeItem.
        /// </summary>
        public string SelectGuid 
        { 
            get => msgDataBindingEditInfo.selectMsgGuid; 
            set
            {
                msgDataBindingEditInfo.selectMsgGuid = value;
                changeSendVarialbeItem();
            }
        }

        /// <summary>
        /// Looks for a variable whose guid equals the selected guid. If none matches, VarialbeItem
        /// keeps its earlier value; if several match, the last one wins.
        /// </summary>
        private void changeSendVarialbeItem() 
        {
            if (LogicDesign == null)
                return;
            var variables = LogicDesign.GetVariables(true, true);
            foreach (var item in variables)
            {
                if (item.Guid == msgDataBindingEditInfo.selectMsgGuid)
                {
                    VarialbeItem = item;
                    RaisePropertyChanged(nameof(VarialbeItem));
                }
            }
        }

        private DelegateCommand<Window> _OkCommand;
        [JsonIgnore, CloneParameter(CloneMode.None)]
        public DelegateCommand<Window> OkCommand
        {
            get
            {
                if (_OkCommand == null)
                {
                    // Created once on first access and reused after that. It reads the editor
                    // field set by the last read of DataMsgEditorViewModel.
                    _OkCommand = new DelegateCommand<Window>((window) =>
                    {
                        var signalBindingInfoDict = msgDataBindingEditInfo.signalBindingInfoDict;
                        var signalBindingInfoDictName = msgDataBindingEditInfo.signalBindingInfoDictName;
                        // Both dictionaries are emptied first, so bindings for signals that are no
                        // longer shown are not carried over.
                        signalBindingInfoDict.Clear();
                        signalBindingInfoDictName.Clear();
                        foreach (var item in dataMsgEditorViewModel.SignalInMsgBindingViewModels)
                        {
                            // The same binding object is stored under the signal guid and under
                            // the binding name. Duplicate names overwrite each other, and the last
                            // one wins.
                            signalBindingInfoDict[item.SignalInMsgViewModel.Guid] = item.SignalBindingInfoViewModel.signalBindingInfo;
                            signalBindingInfoDictName[item.SignalBindingInfoViewModel.Name] = item.SignalBindingInfoViewModel.signalBindingInfo;
                        }

                        SelectMsgName = dataMsgEditorViewModel.SelectMsg?.Name;
                        // Only a SettingView is closed. Any other window, or null, is left open
                        // after the bindings are saved.
                        if (window != null && window is SettingView)
                        {
                            window.Close();
                        }
                    });
                }
                return _OkCommand;
            }
        }

        private DelegateCommand<Window> _CancelCommand;
        [JsonIgnore, CloneParameter(CloneMode.None)]
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Closes the settings window without rebuilding the binding dictionaries.
                    _CancelCommand = new DelegateCommand<Window>((window) =>
                    {
                        if (window != null && window is SettingView)
                        {
                            window.Close();
                        }
                    });
                }
                return _CancelCommand;
            }
        }

        /// <summary>
        /// Re-reads the controller's messages before exporting, so the exported message matches the
        /// controller's current definition. If the controller cannot be found, sendMsgs keeps
        /// whatever it held before.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            if (LogicDesign != null)
            {
                fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();
                if (fatherController != null)
                {
                    string jsonData = (string)fatherController.GetAttribute("sendMsgsJson");

                    sendMsgs = JsonConvert.DeserializeObject<List<MsgUDP>>(jsonData);
                }
            }

            var resultModel = new UdpMsgSendModel();
            // The base class fills the common element fields into resultModel before the
            // UDP-specific fields are set.
            base.ExportProperties(resultModel);
            resultModel.msgDataBindingEditInfo = msgDataBindingEditInfo;

            //消息代码编码代码生成
            if(sendMsgs != null)
            {
                foreach (var item in sendMsgs)
                {
                    // The first message whose guid equals the selected guid is exported. If none
                    // matches, sendMsg stays null.
                    if (item.msg.Guid == msgDataBindingEditInfo.selectMsgGuid)
                    {
                        resultModel.sendMsg = item;
                        break;
                    }
                }
            }

            // This is null when there is no LogicDesign or when no item has
            // RelevanceControllerGuid.
            resultModel.fatherGuid = LogicDesign?.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault()?.Guid;
            return resultModel;
        }

        /// <summary>
        /// Runs the checks in order, and a later failure replaces an earlier message. For example,
        /// a missing selection together with an unbound signal reports only the unbound-signal
        /// error.
        /// </summary>
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
            if (string.IsNullOrEmpty(msgDataBindingEditInfo.selectMsgGuid))
            {
                this.ErrorText = "未选择消息";
            }
            else if(LogicDesign.GetVariables(true, true).Where(x=>x.Guid == msgDataBindingEditInfo.selectMsgGuid).FirstOrDefault() == null)
            {
                this.ErrorText = "选择的消息不存在或被删除，请重新选择";
            }

            // A signal counts as unassigned only when it neither uses its original value nor has a
            // binding expression. The loop stops at the first such signal.
            foreach (var item in msgDataBindingEditInfo.signalBindingInfoDict)
            {
                if (!item.Value.isUseOriginalValue && string.IsNullOrEmpty(item.Value.bindingVarExp))
                {
                    this.ErrorText = "发送的消息存在未赋值的信号";
                    break;
                }
            }
            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// Adds the selected guid to the base list, so the element is listed as touching that
        /// variable.
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var resultList = base.GetVariableChangeList(Keys);
            if (!string.IsNullOrEmpty(msgDataBindingEditInfo.selectMsgGuid))
            {
                resultList.Add(msgDataBindingEditInfo.selectMsgGuid);
            }

            return resultList;
        }

        /// <summary>
        /// Returns exactly one service, built from the exported model.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var resultList = new List<ICodeResourceService>();
      
            var resourceService = new ResourceService(DataModel);

            resultList.Add(resourceService);

            return resultList;
        }

        /// <summary>
        /// Rebuilds the send model from a generic ElementModel. The property names it reads must
        /// match the UdpMsgSendModel members written by ExportProperties.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            private UdpMsgSendModel dataModel;
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new UdpMsgSendModel();
                dataModel.Guid = DataModel.Guid;
                dataModel.Name = DataModel.Name;
                dataModel.msgDataBindingEditInfo = DataModel.GetProperty<MsgDataBindingEditInfo>("msgDataBindingEditInfo");
  
                dataModel.sendMsg = DataModel.GetProperty<MsgUDP>("sendMsg");
                dataModel.fatherGuid = DataModel.GetProperty<string>("fatherGuid");
            }
            public string HandleGuid => throw new System.NotSupportedException();

            public List<LibResource> DependentLibs { get; set; }
            public List<VariableInfoModel> InternalVariables => throw new System.NotSupportedException();

            public string GenHandleCodes(string parameterName)
            {
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// With no code service it returns a block that has a guid and name but null code.
            /// Otherwise the snippet is indented one level.
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                if(varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                string resultCodes = varManageService.Indent(GetLogicCodeSnippet(varManageService),1);
                return new BlockResourceModel(dataModel.Guid,dataModel.Name, resultCodes);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Builds Python source that fills the message and then calls sendMsg(ip, port, data)
            /// on the controller's variable. Each statement is separated by CR LF.
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                string resultCodes = "";

                var sendDataVarName = "sendData";
                // The controller's generated variable name, found from the fatherGuid saved at
                // export.
                var masterNodeVarName = varManageService.GetVarName(dataModel.fatherGuid);
   

                //发送数据
                var sendIp = "";
                var dstPort = 0;
                var msgData = dataModel.sendMsg.msg;

                sendIp = dataModel.sendMsg.dstIp;
                dstPort = dataModel.sendMsg.dstPort;

                // For multicast messages the multicast address replaces dstIp. The port is always
                // dstPort.
                if (dataModel.sendMsg.isMulticast)
                {
                    sendIp = dataModel.sendMsg.multicastIp;
                }
                //数据转换 发送数据
                if (dataModel.msgDataBindingEditInfo.dataType == MsgDataType.Hex16Str)
                {
                    // Hex mode skips the signals completely. The stored hex text becomes a
                    // bytearray and is sent as it is; for example, with dstPort 5000 the last line
                    // ends in ",5000,sendData)".
                    resultCodes += $"\r\n{sendDataVarName}=bytearray.fromhex(\"{dataModel.msgDataBindingEditInfo.hexData}\")\r\n{masterNodeVarName}.sendMsg(\"{sendIp}\",{dstPort},{sendDataVarName})\r\n";
                }
                else
                {
                    // The message variable is taken from msgData.Guid, while the encode call uses
                    // selectMsgGuid. ExportProperties picks sendMsg by matching these two guids,
                    // so both give the same variable.
                    var msgDataVarName = varManageService.GetVarName(msgData.Guid);
                    var signIndex = 0;
                    var setSignalValueCodes = "";
                    foreach (var signItem in msgData.SignalInMsgs)
                    {
                        // Signals are addressed by position. The first signal uses the member name
                        // for index 0, the second the name for index 1, and so on, following the
                        // order of SignalInMsgs.
                        var signIdName = $"{msgDataVarName}.{CodeGeneratorCoreHelper.GetObjectMemberName(signIndex)}";
                        setSignalValueCodes += CodeGeneratorCoreHelper.SetSignalValueCode(signItem, signIdName, dataModel.msgDataBindingEditInfo.signalBindingInfoDict);
                        signIndex++;
                    }

                    resultCodes += setSignalValueCodes;
                    // The encode step writes the packed bytes into sendData, using the message
                    // variable and the ICD variable derived from the selected guid. The send call
                    // follows on its own line.
                    resultCodes += $"\r\n{CodeGeneratorCoreHelper.GetEncodeCodes(msgData, varManageService.GetVarName(dataModel.msgDataBindingEditInfo.selectMsgGuid), sendDataVarName, varManageService.GetVarName(CodeGeneratorCoreHelper.GenIcdGuid(dataModel.msgDataBindingEditInfo.selectMsgGuid)))}\r\n{masterNodeVarName}.sendMsg(\"{sendIp}\",{dstPort},{sendDataVarName})\r\n";
                }

                return resultCodes;
            }
        }
    }
}
