/*
 * Models a block that receives one 1553 message through a parent controller on the logic design
 * and generates script code for it. The Msgs getter reads ConfigMsgs from the design item whose
 * Guid equals RelevanceControllerGuid. Choosing a message stores its guid and looks up the design
 * variable with that same guid. ExportProperties writes these values into a Msg1553RecvModel.
 * ResourceService reads them back by property name and emits a SetRecvMsg registration line plus
 * per-signal value code as an event block.
 */
using SelviRa.Core.Helpers;
using SelviRa.CodeGenerator.Core;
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
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Model.Enums;
using SelviRa.Msg1553ControllerComponents.Models.ExportModel;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;

namespace SelviRa.Msg1553ControllerComponents.ViewModels
{
    class Msg1553Recv : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.Msg1553ControllerComponents;component/Resource/Styles/Msg1553ControllerComponentsStyles.xaml";
        private static ResourceDictionary templateDic;
        /// <summary>
        /// Guid of the chosen message. SelectMsg sets it, ExportProperties writes it out, and Msgs
        /// uses it to restore the selection after each rebuild.
        /// </summary>
        public string selectMsgGuid;

        /// <summary>
        /// The style dictionary is loaded once per type and shared by every instance, so each
        /// constructor only looks templates up by key.
        /// </summary>
        static Msg1553Recv()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        public Msg1553Recv()
        {
            // Each as cast gives null when the key holds something other than a ControlTemplate.
            // Both setting templates use the same key.
            ViewTemplate = templateDic["Msg1553RecvViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["Msg1553RecvComplexSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["Msg1553RecvComplexSettingTemplate"] as ControlTemplate;
            TriggerType = TriggerTypeEnum.OnlySend;
            Width = 55;
            Height = 55;
            IsResize = false;
            IsShowBorder = false;
        }
        /// <summary>
        /// Refilled from the parent controller's ConfigMsgs attribute each time Msgs is read, then
        /// exported with the block.
        /// </summary>
        public List<Msg1553> ConfigMsgs;



        #region 属性设置
        /// <summary>
        /// 变量
        /// </summary>
        private string _VariableGuid;
        private VariableInfoModel _VariableItem = null;

        /// <summary>
        /// 关联设备消息guid
        /// </summary>
        public string VariableGuid { get => _VariableGuid; set { SetProperty(ref _VariableGuid, value); } }

        public VariableInfoModel VariableItem { get => _VariableItem; set { SetProperty(ref _VariableItem, value); } }

        /// <summary>
        /// Parent controller found by RelevanceControllerGuid; it is null when no design item has
        /// that guid.
        /// </summary>
        ILogicDesignItem fatherController;
        [JsonIgnore]
        public ObservableCollection<MsgDataInfoViewModel> Msgs
        {
            // Every read clears and rebuilds the list, so it reflects the parent's ConfigMsgs at
            // read time. It stays empty when LogicDesign or the parent is missing.
            get { msgs.Clear();
                if (LogicDesign != null)
                {
                    fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == this.RelevanceControllerGuid)?.FirstOrDefault();
                    if (fatherController != null)
                    {
                        ConfigMsgs = (List<Msg1553>)fatherController.GetAttribute("ConfigMsgs");
                        foreach (var item in ConfigMsgs)
                        {
                            // Messages without signals are left out, so a position in this list
                            // can differ from the same message's position in ConfigMsgs.
                            if (item.msg.SignalInMsgs.Count > 0)
                            {

                                var msgViewModel = new MsgDataInfoViewModel(item.msg, this);
                                msgs.Add(msgViewModel);
                                // Each rebuild creates new view models, so the one whose guid
                                // matches the stored guid is selected again.
                                if (selectMsgGuid == item.msg.Guid)
                                {
                                    SelectMsg = msgViewModel;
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
                    RaisePropertyChanged();
                }
            }
        }
        private ObservableCollection<MsgDataInfoViewModel> msgs = new ObservableCollection<MsgDataInfoViewModel>();
        /// <summary>
        /// Display name of the chosen message. SelectMsg writes this field directly and raises the
        /// change itself.
        /// </summary>
        public string _msgName = "";
        public string msgName
        {
            get => _msgName;
            set
            {
                if (_msgName != value)
                {
                    _msgName = value;
                    RaisePropertyChanged("msgName");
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
                // Null is ignored, so clearing the selection in the view keeps the previous
                // message and guid.
                if (selectMsg != value && value != null)
                {
                    selectMsg = value;
                    selectMsgGuid = selectMsg.Guid;
                    _msgName = selectMsg.Name;
                    RaisePropertyChanged("msgName");
                    // Picks the design variable whose guid equals the message guid. If several
                    // match, the last one wins. If none match, VariableItem keeps its old value.
                    foreach (var item in LogicDesign.GetVariables(true, true))
                    {
                        if (item.Guid == selectMsgGuid)
                        {
                            VariableItem = item;
                            RaisePropertyChanged("VariableItem");
                        }
                    }
                    RaisePropertyChanged("SelectMsg");
                }
            }
        }

        #endregion


        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {

            var data = new Msg1553RecvModel();
            base.ExportProperties(data);
            //数据
            data.ConfigMsgs = this.ConfigMsgs;
            data.selectMsgGuid = selectMsgGuid;
            // A stored VariableGuid is exported only while no VariableItem has been resolved.
            // Otherwise the resolved item's guid is used, or null when there is none.
            if (VariableGuid != null && VariableItem == null)
            {
                data.VariableGuid = VariableGuid;
            }
            else
            {
                data.VariableGuid = VariableItem?.Guid;
            }
            data.fatherGuid = this.RelevanceControllerGuid;
            return data;
        }

        public override string CheckError(string ErrorText = null)
        {
            // The checks run in order, and each failure overwrites ErrorText, so the last failing
            // check decides the message passed to the base check.
            this.ErrorText = "";
            if (string.IsNullOrEmpty(VariableGuid) && VariableItem == null)
            {
                this.ErrorText = "未选择消息";
            }
            if (string.IsNullOrEmpty(selectMsgGuid))
            {
                this.ErrorText = "未选择消息";
            }
            else if (LogicDesign.GetVariables(true, true).Where(x => x.Guid == selectMsgGuid)?.FirstOrDefault() == null)
            {
                // Reached when a message guid is stored but no design variable carries it.
                this.ErrorText = "选择的消息不存在或被删除，请重新选择";
            }

            return base.CheckError(this.ErrorText);
        }

        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var keys = base.GetVariableChangeList(Keys);
            // Appends the selected message guid, when set, to the keys gathered by the base class.
            if (!string.IsNullOrEmpty(selectMsgGuid))
            {
                keys.Add(selectMsgGuid);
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
        /// Builds code only from the exported model, so it sees exactly what ExportProperties
        /// wrote.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, IEventExecuteComponent, IGetEventBlockResourceModel, IGetLibResourceModel
        {
            Msg1553RecvModel dataModel;

            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            public ResourceService(ElementModel DataModel)
            {
                // Each value is read back under the exact property name used on export.
                dataModel = new Msg1553RecvModel() { Guid = DataModel.Guid, Name = DataModel.Name };
                dataModel.msgDataBindingEditInfo = DataModel.GetProperty<MsgDataBindingEditInfo>("msgDataBindingEditInfo");
                dataModel.ConfigMsgs = DataModel.GetProperty<List<Msg1553>>("ConfigMsgs");
                dataModel.fatherGuid = DataModel.GetProperty<string>("fatherGuid");
                dataModel.selectMsgGuid = DataModel.GetProperty<string>("selectMsgGuid");
                dataModel.VariableGuid = DataModel.GetProperty<string>("VariableGuid");
            }

            public string ImportCodeSnippet { get; set; }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code service the block is created with no registration code.
                if (varManageService == null)
                {
                    return new EventBlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                // Registration code and logic code are each indented one level inside the event
                // block.
                var registCode = varManageService.Indent(GetEventFunctionRegistCode(varManageService), 1);
                    var logicCode = varManageService.Indent(GetLogicCodeSnippet( varManageService), 1);
                return new EventBlockResourceModel(dataModel.Guid, dataModel.Name, registCode, logicCode);
            }

            public string GetEventFunctionRegistCode(ICodeManagementService varManageService)
            {
                var tab = CodeSnippetSpaceStringHelper.tabSig;
                var device_1553b = varManageService.GetVarName(dataModel.fatherGuid);
                var code = "";
                // msgIndex is the selected message's position in ConfigMsgs, counting messages
                // without signals too. For A, B, C with B selected it is 1, giving
                // dev.SetRecvMsg(1, eventCall,name). If no guid matches, it ends equal to the list
                // count.
                int msgIndex = 0;
                // With no exported VariableGuid nothing is generated, and an empty string is
                // returned.
                if (dataModel.VariableGuid != null)
                {
                    foreach (var item in dataModel.ConfigMsgs)
                    {
                        if (item.msg.Guid == dataModel.selectMsgGuid)
                        {
                            break;
                        }
                        else
                        {
                            msgIndex++;
                        }
                    }
                    var unpackMethod = varManageService.GetIcdUnpackMethodName(dataModel.selectMsgGuid);
                    code = $"{device_1553b}.SetRecvMsg({msgIndex}, eventCall,{unpackMethod})";
                }


                return code;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                var code = "";
                if (dataModel.VariableGuid != null)
                {
                    var msg = new MsgDataInfo();
                    foreach (var item in dataModel.ConfigMsgs)
                    {
                        // Only the selected message contributes. Each signal's value code gets its
                        // position i and the ICD variable name derived from the message guid by
                        // GenIcdGuid.
                        if (item.msg.Guid == dataModel.selectMsgGuid)
                        {
                            msg = item.msg;
                            var i = 0;
                            foreach (var signal in msg.SignalInMsgs)
                            {
                                code += signal.SetValueCode(varManageService.GetVarName(SelviRa.CodeGenerator.Core.CodeGeneratorCoreHelper.GenIcdGuid(msg.Guid)), varManageService.GetVarName(msg.Guid), i);
                                i++;
                            }
                        }

                    }
                }
                return code;
            }
        }
    }
}
