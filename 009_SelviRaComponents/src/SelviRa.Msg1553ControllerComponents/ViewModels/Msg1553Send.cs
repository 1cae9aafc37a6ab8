/*
 * Models a block that sends one 1553 message through a parent controller. In a settings window the
 * user picks a message and binds its signals, and the block generates script code that fills and
 * sends that message. Each read of DataMsgEditorViewModel rebuilds the editor from the parent's
 * ConfigMsgs. OkCommand copies the editor's bindings into msgDataBindingEditInfo, which holds the
 * selection and is what gets exported. ResourceService reads the exported model back by property
 * name and emits either a hex payload or per-signal assignments plus encoding, then an RtSend
 * call.
 */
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
using SelviRa.Toolkit.Windows;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.CodeGenerator.Core;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Model.Enums;
using SelviRa.Msg1553ControllerComponents.Models.ExportModel;
using Newtonsoft.Json;

namespace SelviRa.Msg1553ControllerComponents.ViewModels
{
    class Msg1553Send : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.Msg1553ControllerComponents;component/Resource/Styles/Msg1553ControllerComponentsStyles.xaml";
        ILogicDesignItem fatherController;
        private static ResourceDictionary templateDic;

        /// <summary>
        /// The style dictionary is loaded once per type and shared by every instance.
        /// </summary>
        static Msg1553Send()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        public Msg1553Send()
        {

            ViewTemplate = templateDic["Msg1553SendViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["Msg1553SendComplexSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["Msg1553SendComplexSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.纯代码;
            IsResize = false;
        }
        /// <summary>
        /// Refilled from the parent controller's ConfigMsgs attribute on each editor load, then
        /// exported with the block.
        /// </summary>
        public List<Msg1553> ConfigMsgs;
        private MsgDataBindingEditorViewModel dataMsgEditorViewModel;
        /// <summary>
        /// Holds the selected message guid, data type, hex data and both signal-binding
        /// dictionaries. It is passed to each new editor, refilled by OkCommand and exported as is.
        /// </summary>
        public MsgDataBindingEditInfo msgDataBindingEditInfo = new MsgDataBindingEditInfo();
        private string selectMsgName;




        [SelviRa.Model.Attributes.CloneParameter(SelviRa.Model.Attributes.CloneMode.None)]
        [JsonIgnore]
        public MsgDataBindingEditorViewModel DataMsgEditorViewModel
        {
            // Every read builds a new editor view model, so a value assigned through the setter is
            // replaced on the next read.
            get => loadIcdMsgs();
            set { dataMsgEditorViewModel = value; RaisePropertyChanged("DataMsgEditorViewModel"); }
        }


        public string SelectMsgName { get => selectMsgName; set => SetProperty(ref selectMsgName, value); }
        private MsgDataBindingEditorViewModel loadIcdMsgs()
        {
            ObservableCollection<MsgDataInfoViewModel> msgs = new ObservableCollection<MsgDataInfoViewModel>();
            if (LogicDesign != null)
            {
                fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == this.RelevanceControllerGuid)?.FirstOrDefault();
                if (fatherController != null)
                {
                    ConfigMsgs = (List<Msg1553>)fatherController.GetAttribute("ConfigMsgs");
                    foreach (var item in ConfigMsgs)
                    {
                        // Messages without signals are not offered in the editor.
                        if (item.msg.SignalInMsgs.Count > 0)
                        {
                            msgs.Add(new MsgDataInfoViewModel(item.msg, this));
                        }
                    }
                }

            }

            // The new editor is kept in the field because OkCommand reads its bindings from there.
            // The property must therefore be read before OK runs.
            dataMsgEditorViewModel = new MsgDataBindingEditorViewModel(msgDataBindingEditInfo, msgs, this);
            // SelectMsgName follows the message the new editor reports as selected, or null when
            // there is none.
            SelectMsgName = dataMsgEditorViewModel.SelectMsg?.Name;
            return dataMsgEditorViewModel;
        }

        VariableInfoModel _VarialbeItem;
        public VariableInfoModel VarialbeItem { get => _VarialbeItem; set { SetProperty(ref _VarialbeItem, value); } }
        /// <summary>
        /// The getter reads the guid held in msgDataBindingEditInfo. The setter ignores its value
        /// and only refreshes VarialbeItem from that stored guid.
        /// </summary>
        public string SelectGuid
        {
            get => msgDataBindingEditInfo.selectMsgGuid;
            set
            {
                changeSendVarialbeItem();
            }
        }

        /// <summary>
        /// Returns early without a design. Otherwise it takes the variable whose guid matches the
        /// selected message, the last one if several match, and leaves VarialbeItem unchanged when
        /// none does.
        /// </summary>
        private void changeSendVarialbeItem()
        {
            if (LogicDesign == null)
            {
                return;
            }
            foreach (var item in LogicDesign.GetVariables(true, true))
            {
                if (item.Guid == msgDataBindingEditInfo.selectMsgGuid)
                {
                    VarialbeItem = item;
                    RaisePropertyChanged("VarialbeItem");
                }
            }
        }

        private DelegateCommand<Window> _OkCommand;
        [SelviRa.Model.Attributes.CloneParameter(SelviRa.Model.Attributes.CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand
        {
            get
            {
                if (_OkCommand == null)
                {
                    // Created on first access and reused afterwards.
                    _OkCommand = new DelegateCommand<Window>((wins =>
                    {
                        var msgDict = msgDataBindingEditInfo.signalBindingInfoDict;
                        var msgDictName = msgDataBindingEditInfo.signalBindingInfoDictName;
                        // Both dictionaries are cleared first, so bindings of signals no longer
                        // listed in the editor do not remain. Because keys are assigned by index,
                        // a repeated guid or name keeps the last binding.
                        msgDict.Clear();
                        msgDictName.Clear();
                        foreach (var signalBinding in dataMsgEditorViewModel.SignalInMsgBindingViewModels)
                        {

                            // Each binding is stored twice: once under the signal guid and once
                            // under the binding name.
                            msgDict[signalBinding.SignalInMsgViewModel.Guid] = signalBinding.SignalBindingInfoViewModel.signalBindingInfo;
                            msgDictName[signalBinding.SignalBindingInfoViewModel.Name] = signalBinding.SignalBindingInfoViewModel.signalBindingInfo;
                        }
                        SelectMsgName = dataMsgEditorViewModel.SelectMsg?.Name;
                        if (wins != null)
                        {
                            // Only a SettingView is closed; any other window passed in stays open.
                            if (wins is SettingView)
                            {
                                wins.Close();
                            }
                        }

                    }));
                }
                return _OkCommand;
            }
        }


        private DelegateCommand<Window> _CancelCommand;
        [SelviRa.Model.Attributes.CloneParameter(SelviRa.Model.Attributes.CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Cancel only closes the settings window and does not copy the editor's
                    // bindings into msgDataBindingEditInfo.
                    _CancelCommand = new DelegateCommand<Window>((wins =>
                    {
                        if (wins != null)
                        {
                            if (wins is SettingView)
                            {
                                wins.Close();
                            }
                        }
                    }));
                }
                return _CancelCommand;
            }
        }


        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {

            var data = new Msg1553SendModel();
            base.ExportProperties(data);
            data.msgDataBindingEditInfo = msgDataBindingEditInfo;
            data.ConfigMsgs = this.ConfigMsgs;
            data.fatherGuid = this.RelevanceControllerGuid;
            return data;
        }

        public override string CheckError(string ErrorText = null)
        {
            // A missing or unknown message is checked first, then the bindings. The first signal
            // that does not use its original value but has an empty expression ends the loop, and
            // that later check overwrites any earlier text.
            this.ErrorText = "";
            if (string.IsNullOrEmpty(msgDataBindingEditInfo.selectMsgGuid))
            {
                this.ErrorText = "未选择消息";
            }
            else if (LogicDesign.GetVariables(true, true).Where(x => x.Guid == msgDataBindingEditInfo.selectMsgGuid)?.FirstOrDefault() == null)
            {
                this.ErrorText = "选择的消息不存在或被删除，请重新选择";
            }
            foreach (KeyValuePair<string, SignalBindingInfo> binding in msgDataBindingEditInfo.signalBindingInfoDict)
            {
                if (!binding.Value.isUseOriginalValue)
                {
                    if (String.IsNullOrEmpty(binding.Value.bindingVarExp))
                    {
                        this.ErrorText = "发送的消息存在未赋值的信号";
                        break;
                    }

                }
            }
            return base.CheckError(this.ErrorText);
        }

        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var keys = base.GetVariableChangeList(Keys);
            // Appends the selected message guid, when set, to the keys gathered by the base class.
            if (!string.IsNullOrEmpty(msgDataBindingEditInfo.selectMsgGuid))
            {
                keys.Add(msgDataBindingEditInfo.selectMsgGuid);
            }
            return keys;
        }
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var services = new List<ICodeResourceService>();
            var service = new ResourceService(DataModel);
            services.Add(service);
            return services;
        }
        /// <summary>
        /// Builds the send code only from the exported model.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            Msg1553SendModel dataModel;

            public ResourceService(ElementModel DataModel)
            {
                // Reads each value back under the property name used in ExportProperties.
                dataModel = new Msg1553SendModel() { Guid = DataModel.Guid, Name = DataModel.Name };
                dataModel.msgDataBindingEditInfo = DataModel.GetProperty<MsgDataBindingEditInfo>("msgDataBindingEditInfo");
                dataModel.ConfigMsgs = DataModel.GetProperty<List<Msg1553>>("ConfigMsgs");
                dataModel.fatherGuid = DataModel.GetProperty<string>("fatherGuid");
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code service the block carries no code; otherwise the snippet is
                // indented one level.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, varManageService.Indent(GetLogicCodeSnippet(varManageService), 1));
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                var tab = CodeSnippetSpaceStringHelper.tabSig;
                var code = "";
                var sendData = "sendData";//发送总线报文名称

                var device_1553b = varManageService.GetVarName(dataModel.fatherGuid);
                // Addresses and word count stay 0, and msg stays an empty MsgDataInfo, when no
                // ConfigMsgs entry has the selected guid.
                var srcAddr = 0;
                var wordCount = 0;
                int srcSubAddr = 0, dataCount = 0;
                int n = 0;
                MsgDataInfo msg = new MsgDataInfo();
                foreach (var item in dataModel.ConfigMsgs)
                {
                    if (item.msg.Guid == dataModel.msgDataBindingEditInfo.selectMsgGuid)
                    {
                        msg = item.msg;
                        wordCount = item.wordCount;
                        dataCount = item.wordCount;
                        // The source address is 0 for "BC". Otherwise the text left after removing
                        // "RT" is parsed, so "RT5" gives 5, and a leftover that is not a number
                        // makes Int32.Parse throw.
                        if (item.srcAddr == "BC")
                        {
                            srcAddr = 0;
                        }
                        else
                        {
                            srcAddr = Int32.Parse(item.srcAddr.Replace("RT", ""));
                        }
                        srcSubAddr = item.srcSubAddr;
                        break;
                    }
                    else
                    {
                        n++;
                    }
                }
                // Hex mode sends the stored hex string through unhex and skips all signal
                // assignment and encoding.
                if (dataModel.msgDataBindingEditInfo.dataType == MsgDataType.Hex16Str)
                {
                    code += $@"
sendData=unhex(""{dataModel.msgDataBindingEditInfo.hexData}"")
{device_1553b}.RtSend({srcAddr},{srcSubAddr},sendData,{wordCount},False)
";
                }
                else
                {
                    var msgName = varManageService.GetVarName(msg.Guid);
                    var i = 0;
                    string assignCode = "";
                    // Each signal is assigned to the message member named from its position i,
                    // using the bindings keyed by signal guid.
                    foreach (var signal in msg.SignalInMsgs)
                    {
                        var signalName = msgName + "." + CodeGeneratorCoreHelper.GetObjectMemberName(i);
                        assignCode += CodeGeneratorCoreHelper.SetSignalValueCode(signal, signalName, dataModel.msgDataBindingEditInfo.signalBindingInfoDict);
                        i++;
                    }
                    code += assignCode;


                    // The filled message is encoded into sendData with the ICD variable derived by
                    // GenIcdGuid, then sent. For RT3, subaddress 2 and 4 words the last line is
                    // dev.RtSend(3,2,sendData,4,False).
                    code += $@"
{CodeGeneratorCoreHelper.GetEncodeCodes(msg, varManageService.GetVarName(dataModel.msgDataBindingEditInfo.selectMsgGuid), sendData, varManageService.GetVarName(CodeGeneratorCoreHelper.GenIcdGuid(dataModel.msgDataBindingEditInfo.selectMsgGuid)))}
{device_1553b}.RtSend({srcAddr},{srcSubAddr},sendData,{wordCount},False)
";
                }

                return code;
            }
        }
    }
}
