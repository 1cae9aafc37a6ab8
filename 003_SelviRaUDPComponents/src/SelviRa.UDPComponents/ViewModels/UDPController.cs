/*
 * Backs a UDP controller component: it holds the controller's outgoing and incoming UDP message
 * definitions, lets the user edit them in a settings view, and turns them into variables,
 * structures and Python code resources for code generation. The message lists are persisted as two
 * JSON strings. The typed lists are deserialized lazily from those strings, and the observable
 * view-model collections are built lazily from the lists. Edits made in the settings view change
 * only the view-model collections until OkCommand copies them back into the lists and reserializes
 * the JSON, so error checks, variable lookups and code generation see edits only after that step.
 * Import and export move messages between the view-model collections and a .udp JSON file holding
 * one MsgUDPs array.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Core.Helpers;
using SelviRa.Model;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.CodeGenerator.Core;
using SelviRa.UDPComponents.Models.ExportModel;
using Forms = System.Windows.Forms;
using SelviRa.Toolkit.Windows;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Commands;

namespace SelviRa.UDPComponents.ViewModels
{
    class UDPController : ControllerBase
    {
        /// <summary>
        /// Pack URI of the style dictionary that supplies the view and setting templates looked up
        /// by key in the constructor.
        /// </summary>
        private const string TemplateUri = "pack://application:,,," +
                                   "/SelviRa.UDPComponents;component/Resource" +
                                 "/Styles/UDPComponentsStyles.xaml";

        /// <summary>
        /// Shared by every instance, so the XAML dictionary is loaded once rather than once per
        /// controller.
        /// </summary>
        private static ResourceDictionary templateDic;

        /// <summary>
        /// Runs once, before the first instance is built, so templateDic is ready when the instance
        /// constructor indexes into it.
        /// </summary>
        static UDPController()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// Persisted form of the outgoing messages. An empty string means "no messages" to the
        /// sendMsgs getter, and only OkCommand rewrites it from the edited list.
        /// </summary>
        public string sendMsgsJson="";
        /// <summary>
        /// Persisted form of the incoming messages, handled the same way as sendMsgsJson.
        /// </summary>
        public string recvMsgsJson="";

        /// <summary>
        /// Cache filled on first read of sendMsgs. Null means the JSON has not been read yet.
        /// </summary>
        private List<MsgUDP> _sendMsgs = null;

        private List<MsgUDP> _recvMsgs = null;

        /// <summary>
        /// Excluded from JSON because sendMsgsJson already carries the same data.
        /// </summary>
        [JsonIgnore]
        public List<MsgUDP> sendMsgs
        {
            get
            {
                // The list is built only once. A later change to sendMsgsJson is not picked up
                // unless the list is replaced through the setter.
                if (_sendMsgs == null)
                {
                    _sendMsgs = new List<MsgUDP>();
                    // An empty JSON string leaves the freshly created empty list in place instead
                    // of being parsed.
                    if(sendMsgsJson != "")
                    {
                        _sendMsgs = JsonConvert.DeserializeObject<List<MsgUDP>>(sendMsgsJson);
                    }
                }
                return _sendMsgs;
            }
            set
            {
                // Reference comparison, so assigning the same list instance raises no change
                // notification.
                if (value != _sendMsgs)
                {
                    this._sendMsgs = value;
                    this.RaisePropertyChanged("sendMsgs");
                }
            }
        }

        [JsonIgnore]
        public List<MsgUDP> recvMsgs
        {
            get
            {
                // Same lazy pattern as sendMsgs: the JSON is parsed once on first read and cached.
                if (_recvMsgs == null)
                {
                    _recvMsgs = new List<MsgUDP>();
                    if(recvMsgsJson != "")
                    {
                        _recvMsgs = JsonConvert.DeserializeObject<List<MsgUDP>>(recvMsgsJson);

                    }
                }
                return _recvMsgs;
            }
            set
            {
                if (value != _recvMsgs)
                {
                    this._recvMsgs = value;
                    this.RaisePropertyChanged("recvMsgs");
                }
            }
        }

        private ObservableCollection<MsgUDPViewModel> sendMsgViewModel;
        /// <summary>
        /// CloneMode.None keeps view-model collections out of cloning, since they are rebuilt from
        /// the message lists on demand.
        /// </summary>
        [JsonIgnore,CloneParameter(Model.Attributes.CloneMode.None)]
        public ObservableCollection<MsgUDPViewModel> SendMsgViewModel
        {
            get
            {
                // On first read, each outgoing MsgUDP is wrapped in its own view model. Replacing
                // sendMsgs later does not rebuild this collection.
                if (sendMsgViewModel == null)
                {
                    sendMsgViewModel = new ObservableCollection<MsgUDPViewModel>();
                    foreach (var item in sendMsgs)
                    {
                        sendMsgViewModel.Add(new MsgUDPViewModel(item));
                    }
                }
                return sendMsgViewModel;
            }

            set
            {
                if (value != sendMsgViewModel)
                {
                    this.sendMsgViewModel = value;
                    this.RaisePropertyChanged("SendMsgViewModel");
                }
            }
        }

        private ObservableCollection<MsgUDPViewModel> recvMsgViewModel;
        [JsonIgnore, CloneParameter(Model.Attributes.CloneMode.None)]
        public ObservableCollection<MsgUDPViewModel> RecvMsgViewModel
        {
            get
            {
                // Built from recvMsgs the first time it is read, one view model per incoming
                // message.
                if (recvMsgViewModel == null)
                {
                    recvMsgViewModel = new ObservableCollection<MsgUDPViewModel>();
                    foreach (var item in recvMsgs)
                    {
                        recvMsgViewModel.Add(new MsgUDPViewModel(item));
                    }
                }
                return recvMsgViewModel;
            }
            set
            {
                if (value != recvMsgViewModel)
                {
                    this.recvMsgViewModel = value;
                    this.RaisePropertyChanged("RecvMsgViewModel");
                }
            }
        }
        /// <summary>
        /// Currently edited message. It starts as null, and the SelectMsg setter never sets it back
        /// to null.
        /// </summary>
        private MsgUDPViewModel selectMsg;

        [JsonIgnore]
        public MsgUDPViewModel SelectMsg
        {
            get { return selectMsg; }
            set
            {
                // Any non-null assignment shows the detail panel and hides the tip, even when the
                // same message is selected again.
                if(value != null)
                {
                    isSelectMsg = Visibility.Visible;
                    isDisplayTip = Visibility.Hidden;
                    RaisePropertyChanged("isDisplayTip");
                    RaisePropertyChanged("isSelectMsg");
                }
                // A null value is ignored, so clearing the tree selection keeps the previous
                // message selected.
                if (value != null && value != selectMsg)
                {
                    selectMsg = value;
                    this.RaisePropertyChanged("SelectMsg");
                }
            }
        }

        /// <summary>
        /// Starts hidden so the tip is shown until a message is chosen.
        /// </summary>
        private Visibility _isSelectMsg = Visibility.Hidden;

        [JsonIgnore]
        public Visibility isSelectMsg
        {
            get
            {
                return _isSelectMsg;
            }
            set
            {
                if (value != _isSelectMsg)
                {
                    _isSelectMsg = value;
                    this.RaisePropertyChanged("isSelectMsg");
                }
            }
        }

        /// <summary>
        /// Always the inverse of isSelectMsg. Its setter discards the value, so callers change
        /// isSelectMsg and then raise "isDisplayTip" to refresh bindings.
        /// </summary>
        public Visibility isDisplayTip
        {
            get
            {
                if (isSelectMsg == Visibility.Hidden)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
            set { }
        }


        /// <summary>
        /// Each command field below is created on first access and reused, so bindings keep a
        /// single command instance.
        /// </summary>
        private DelegateCommand<object> addMsg;

        [JsonIgnore, Model.Attributes.CloneParameter(Model.Attributes.CloneMode.None)]
        public DelegateCommand<object> AddMsg
        {
            get
            {
                // The command parameter is the message kind string that AddMsgFunc compares
                // against.
                return addMsg ?? (addMsg = new DelegateCommand<object>(this.AddMsgFunc));
            }
        }
        private DelegateCommand<object> delMsg;

        [JsonIgnore, Model.Attributes.CloneParameter(Model.Attributes.CloneMode.None)]
        public DelegateCommand<object> DelMsg
        {
            get
            {
                return delMsg ?? (delMsg = new DelegateCommand<object>(this.DelMsgFunc));
            }
        }
        private DelegateCommand<object> switchMsgIO;
        [JsonIgnore, Model.Attributes.CloneParameter(Model.Attributes.CloneMode.None)]
        public DelegateCommand<object> SwitchMsgIO
        {
            get
            {
                // Moves the selected message between the send and receive collections.
                return switchMsgIO ?? (switchMsgIO = new DelegateCommand<object>(this.SwitchMsgIOFunc));
            }
        }
        private DelegateCommand<object> importUDPNet;
        [JsonIgnore, Model.Attributes.CloneParameter(Model.Attributes.CloneMode.None)]
        public DelegateCommand<object> ImportUDPNet
        {
            get
            {
                return importUDPNet ?? (importUDPNet = new DelegateCommand<object>(this.ImportUDPNetFunc));
            }
        }
        private DelegateCommand<object> exportUDPNet;
        [JsonIgnore, Model.Attributes.CloneParameter(Model.Attributes.CloneMode.None)]
        public DelegateCommand<object> ExportUDPNet
        {
            get
            {
                return exportUDPNet ?? (exportUDPNet = new DelegateCommand<object>(this.ExportUDPNetFunc));
            }
        }

        /// <summary>
        /// Commits the settings view. The window parameter lets the command close the dialog
        /// itself.
        /// </summary>
        private DelegateCommand<Window> _OkCommand;

        [JsonIgnore, CloneParameter(CloneMode.None)]
        public DelegateCommand<Window> OkCommand
        {
            get
            {
                if (_OkCommand == null)
                {
                    _OkCommand = new DelegateCommand<Window>((window) =>
                    {
                        bool hasError = false;
                        // The lists are cleared and refilled from the view models before
                        // validation, so they hold the edits even when validation fails and the
                        // JSON is left unchanged.
                        sendMsgs.Clear();
                        foreach (var item in SendMsgViewModel)
                        {
                            sendMsgs.Add(item.model);
                        }
                        recvMsgs.Clear();
                        foreach (var item in RecvMsgViewModel)
                        {
                            recvMsgs.Add(item.model);
                        }
                        // A multicast message with an empty group address blocks the save. The
                        // break stops this loop after the first such message, but the receive loop
                        // below still runs, so up to two message boxes can appear.
                        foreach (var item in sendMsgs)
                        {
                            if (item.isMulticast)
                            {
                                if (item.multicastIp == "")
                                {
                                    MessageBox.Show($"{item.msg.Name}组播地址为空");
                                    hasError = true;
                                    break;
                                }
                            }
                        }
                        foreach (var item in recvMsgs)
                        {
                            if (item.isMulticast)
                            {
                                if (item.multicastIp == "")
                                {
                                    MessageBox.Show($"{item.msg.Name}组播地址为空");
                                    hasError = true;
                                    break;
                                }
                            }
                        }
                        // The JSON strings, which are the persisted state, are rewritten only when
                        // every multicast address check passed.
                        if (!hasError)
                        {
                            sendMsgsJson = Newtonsoft.Json.JsonConvert.SerializeObject(sendMsgs);
                            recvMsgsJson = Newtonsoft.Json.JsonConvert.SerializeObject(recvMsgs);
                        }
                        // Only a SettingView is closed, and only after a clean save, so the user
                        // can correct the error in the still-open dialog.
                        if(!hasError && window != null && window is SettingView)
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
                    // Closes the dialog without copying view models back, so the lists and JSON
                    // keep their last committed values. The edited view-model collections are left
                    // as they are.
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

        public UDPController()
        {
            // Templates come from the shared dictionary. Both setting slots receive the same
            // complex setting template.
            this.ViewTemplate = templateDic["UdpControllerViewTemplate"] as ControlTemplate;
            this.SettingTemplate = templateDic["UdpControllerComplexSettingTemplate"] as ControlTemplate;
            this.ComplexSettingTemplate = templateDic["UdpControllerComplexSettingTemplate"] as ControlTemplate;
            // Fixed canvas size, with resizing turned off.
            Width = 100;
            Height = 125;
            IsResize = false;
        }

        /// <summary>
        /// msgKind is the command parameter. Only "AddInputMsg" and "AddOutputMsg" add anything,
        /// and any other value leaves both collections unchanged.
        /// </summary>
        public void AddMsgFunc(object msgKind)
        {
            // Names already used in the target direction only, so an input and an output message
            // may share a name.
            var oldNames = new List<string>();
            //创建消息实体类
            var newMsg = new MsgUDPViewModel(new MsgUDP());
            //生成消息序号
            if(msgKind.ToString() == "AddInputMsg")
            {
                foreach (var item in RecvMsgViewModel)
                {
                    oldNames.Add(item.model.msg.Name);
                }
                // Example: with names "新消息1" and "新消息2" taken, the loop first retries "新消息1"
                // (count 1), then "新消息2" (count 2), and stops at "新消息3". With no names taken, the
                // first candidate is used.
                var msgName = "新消息1";
                var count = 0;
                while (oldNames.Contains(msgName))
                {
                    count++;
                    msgName = string.Format("新消息{0}", count);
                }
                //将该msg添加进列表
                newMsg.MsgStruct.Name = msgName;
                newMsg.IsRecv = true;
                RecvMsgViewModel.Add(newMsg);
                // Selecting the new message shows its detail panel through the SelectMsg setter.
                SelectMsg = newMsg;
            }
            // Outgoing branch. It mirrors the incoming one but checks names only against
            // SendMsgViewModel and marks the message as not received.
            if(msgKind.ToString() == "AddOutputMsg")
            {
                foreach (var item in SendMsgViewModel)
                {
                    oldNames.Add(item.model.msg.Name);
                }
                var msgName = "新消息1";
                var count = 0;
                while (oldNames.Contains(msgName))
                {
                    count++;
                    msgName = string.Format("新消息{0}", count);
                }
                //将该msg添加进列表
                newMsg.MsgStruct.Name = msgName;
                newMsg.IsRecv = false;
                SendMsgViewModel.Add(newMsg);
                SelectMsg = newMsg;
            }
            
        }

        /// <summary>
        /// Removes the selection from whichever collection holds it. Remove on the other collection
        /// finds nothing and changes nothing.
        /// </summary>
        public void DelMsgFunc(object obj)
        {
            RecvMsgViewModel.Remove(SelectMsg);
            SendMsgViewModel.Remove(SelectMsg);
            // The selection is replaced by a blank message rather than null, because the setter
            // ignores null.
            SelectMsg = new MsgUDPViewModel(new MsgUDP());
            // Must come after the assignment above, since the SelectMsg setter forces the panel
            // visible. Hiding it here returns the view to the tip.
            isSelectMsg = Visibility.Hidden;
            isDisplayTip = Visibility.Visible;
            RaisePropertyChanged("isDisplayTip");
        }

        public void SwitchMsgIOFunc(object obj)
        {
            // SelectMsg is null only before any message has been selected.
            if (SelectMsg != null)
            {
                // The old direction is captured before flipping so the move below goes from the
                // old collection to the new one.
                var isRecv = SelectMsg.IsRecv;
                SelectMsg.IsRecv = !SelectMsg.IsRecv;

                if (isRecv)
                {
                    // The message is added to the new collection before it is removed from the old
                    // one, so SelectMsg stays a live item throughout.
                    SendMsgViewModel.Add(SelectMsg);
                    RecvMsgViewModel.Remove(SelectMsg);
                }
                else
                {
                    RecvMsgViewModel.Add(SelectMsg);
                    SendMsgViewModel.Remove(SelectMsg);
                }
            }
        }

        /// <summary>
        /// Path of the last successful export dialog choice. OpenGenFile uses its folder, and it
        /// stays empty until an export is attempted.
        /// </summary>
        public string ExportFilePath = "";

        ///// <summary>
        ///// 导出按钮点击
        ///// </summary>
        ///// <param name="obj"></param>
        public void ExportUDPNetFunc(object obj)
        {
            // Saves the current view-model state, including edits not yet committed by OkCommand,
            // as a .udp JSON file.
            Forms.SaveFileDialog saveFileDialog = new Forms.SaveFileDialog
            {
                DefaultExt = ".udp",
                Filter = "Excel Files (*.udp)|*.udp|All files(*.*)|*.*",
                FileName = "UDP控制器导出"
            };
            //弹出保存文件对话框
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    ExportFilePath = saveFileDialog.FileName;
                    ExportIcd exportIcd = new ExportIcd();
                    // Outgoing messages are written first, then incoming ones, into one MsgUDPs
                    // list. Import later routes each entry by its own isRecv flag.
                    foreach (var item in SendMsgViewModel)
                    {
                        exportIcd.MsgUDPs.Add(item.model);
                    }
                    foreach (var item in RecvMsgViewModel)
                    {
                        exportIcd.MsgUDPs.Add(item.model);
                    }
                    string json = JsonConvert.SerializeObject(exportIcd);
                    System.IO.File.WriteAllText(ExportFilePath, json);
                    HandyControl.Controls.Growl.Success("导出消息成功");
                }
                catch (Exception ex)
                {
                    HandyControl.Controls.Growl.Error("导出消息失败");
                }

            }

        }

        /// <summary>
        /// Opens a file browser at the folder of the last export. It returns quietly when that
        /// folder does not exist, and the chosen file is not used.
        /// </summary>
        public void OpenGenFile()
        {
            Forms.OpenFileDialog openFileDialog = new Forms.OpenFileDialog();
            string exportDirectory = Path.GetDirectoryName(ExportFilePath);

            if (!Directory.Exists(exportDirectory))
            {
                return;
            }
            //设置此次默认目录为上一次选中目录
            openFileDialog.InitialDirectory = exportDirectory;
            openFileDialog.Title = "消息导出文件目录";
            openFileDialog.ShowDialog();
        }
        ///// <summary>
        ///// 以太网导入按钮
        ///// </summary>
        ///// <param name="obj"></param>
        public void ImportUDPNetFunc(object obj)
        {
            // Appends the messages from a .udp file to the current collections. Existing messages
            // are kept and names are not de-duplicated.
            Forms.OpenFileDialog openFileDialog = new Forms.OpenFileDialog();
            openFileDialog.Title = "请选择以太网配置";
            openFileDialog.Filter = "udp文件(*.udp)|*.udp";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    JObject jObject = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(openFileDialog.FileName));
                    // A JSON object without a MsgUDPs property is rejected as not being an
                    // Ethernet configuration.
                    if (jObject["MsgUDPs"] == null)
                    {
                        HandyControl.Controls.Growl.Error("导入失败，不是以太网配置文件");
                        return;
                    }
                    foreach (var item in jObject["MsgUDPs"])
                    {
                        // Each array entry is deserialized on its own into a MsgUDP and wrapped in
                        // a new view model.
                        var udp = Newtonsoft.Json.JsonConvert.DeserializeObject<MsgUDP>(item.ToString());
                        var msgnew = new MsgUDPViewModel(udp);
                        // The signal data is checked before the message is added. This call runs
                        // for every imported message.
                        SelviRa.Core.Helpers.CheckIcdMsgDataLegalHelper.CheckIcdMsgData(udp.msg.SignalInMsgs, udp.msg.Name);

                        // Direction comes from the stored isRecv flag, and the view model's IsRecv
                        // is set to match before the message is placed in the collection.
                        if (udp.isRecv)
                        {
                            msgnew.IsRecv = true;
                            RecvMsgViewModel.Add(msgnew);
                        }
                        else
                        {
                            msgnew.IsRecv = false;
                            SendMsgViewModel.Add(msgnew);
                        }
                    }
                }
                catch (Exception ex) when (ex is NullReferenceException || ex is JsonException) {
                    HandyControl.Controls.Growl.Error("导入失败，解析配置文件失败");
                    return;
                }
                // Reached only when the whole array was processed without a caught exception.
                HandyControl.Controls.Growl.Success("导入完成");
            }

        }
        public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selections that are not message view models become null, which the SelectMsg setter
            // ignores.
            SelectMsg = e.NewValue as MsgUDPViewModel;
        }

        public override void OpenSettingView()
        {
            base.OpenSettingView();
        }

        /// <summary>
        /// Name-based access to the message data. Reading the lists can trigger their lazy
        /// deserialization, and unknown names return null.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            switch (AttributeName)
            {
                case "recvMsgs":
                    return this.recvMsgs;
                case "sendMsgs":
                    return this.sendMsgs;
                case "recvMsgsJson":
                    return this.recvMsgsJson;
                case "sendMsgsJson":
                    return this.sendMsgsJson;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// 获取结构体
        /// </summary>
        /// <returns></returns>
        [Obsolete("弃用", true)]
        public StructureInfoModel GetStructure(MsgDataInfo msgDataInfo)
        {
            StructureInfoModel structureInfoModel = new StructureInfoModel();
            structureInfoModel.Guid = msgDataInfo.Guid;

            // One structure per message, with the "(UDP)" suffix added to its name and one member
            // variable per signal, each with a new Guid.
            structureInfoModel.StructureName = msgDataInfo.Name + "(UDP)";
            structureInfoModel.Region = this.Region;
            structureInfoModel.VariableSource = VariableSourceEnum.InnerVariable;
            structureInfoModel.FatherId = this.FatherId;
            structureInfoModel.MemberDefines = new List<VariableInfoModel>();
            foreach (var item in msgDataInfo.SignalInMsgs)
            {
                structureInfoModel.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = item.Name,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId
                });
            }
            return structureInfoModel;
        }

        /// <summary>
        /// Adds one object variable for each message that has at least one signal. The variable's
        /// Guid and name are the message's, and it is linked to the structures generated for that
        /// message.
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Fetched once with IsSelfBuilt set to false and then filtered per message by Guid, so
            // each variable carries only the structures whose Guid equals its message's.
            var Structs = this.GetStructures(false);

            var VariableInfos = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            // Message variables are added only when component-built variables are requested.
            // Otherwise only the base variables are returned.
            if (isBuiltIncomponent)
            {
                for (int i = 0; i < sendMsgs.Count; i++)
                {
                    // Messages without signals produce no variable, matching GetStructures, which
                    // generates no structure for them.
                    if (sendMsgs[i].msg.SignalInMsgs.Count > 0)
                    {
                        var strus = new ObservableCollection<StructureInfoModel>();
                        strus.AddRange(Structs.Where(x=> x.Guid == sendMsgs[i].msg.Guid));

                        VariableInfos.Add(new VariableInfoModel()
                        {
                            Guid = sendMsgs[i].msg.Guid,
                            VariableName = sendMsgs[i].msg.Name,
                            VariableValue = "",
                            VariableType = VariableType.Object,
                            ObjectDefineGuid = sendMsgs[i].msg.Guid,
                            ObjectValues = strus,
                            Region = this.Region,
                            VariableSource = VariableSourceEnum.InnerVariable,
                            FatherId = this.FatherId
                        });
                    }
                }
                for (int i = 0; i < recvMsgs.Count; i++)
                {
                    if (recvMsgs[i].msg.SignalInMsgs.Count > 0)
                    {
                        var strus = new ObservableCollection<StructureInfoModel>();
                        strus.AddRange(Structs.Where(x => x.Guid == recvMsgs[i].msg.Guid));
                        VariableInfos.Add(new VariableInfoModel()
                        {
                            Guid = recvMsgs[i].msg.Guid,
                            VariableName = recvMsgs[i].msg.Name,
                            VariableValue = "",
                            VariableType = VariableType.Object,
                            ObjectDefineGuid = recvMsgs[i].msg.Guid,
                            ObjectValues = strus,
                            Region = this.Region,
                            VariableSource = VariableSourceEnum.InnerVariable,
                            FatherId = this.FatherId
                        });
                    }
                }
            }

            return VariableInfos;
        }

        /// <summary>
        /// Extends the base structures with structures generated from each message that has
        /// signals. Outgoing messages come first, then incoming ones.
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structureInfoModels = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                foreach (var item in sendMsgs)
                {
                    if (item.msg.SignalInMsgs.Count > 0)
                    {
                        // The message is first converted to its signal form, and then structure
                        // models are generated from that form.
                        structureInfoModels.AddRange(CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(item.msg)));
                    }
                }
                foreach (var item in recvMsgs)
                {
                    if (item.msg.SignalInMsgs.Count > 0)
                    {
                        structureInfoModels.AddRange(CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(item.msg)));
                    }
                }
            }
            return structureInfoModels;
        }

        /// <summary>
        /// Builds a UdpControllerModel. The base fills the common properties, and the committed
        /// send and receive lists are attached. The dataModel argument is not used.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var result = new UdpControllerModel();

            base.ExportProperties(result);

            result.sendMsgs = this.sendMsgs;
            result.recvMsgs = this.recvMsgs;
            return result;
        }

        /// <summary>
        /// Adds the Guid of every message, including messages without signals, to the base keys.
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var keys = base.GetVariableChangeList(Keys);
            foreach (var item in sendMsgs)
            {
                keys.Add(item.msg.Guid);
            }
            foreach (var item in recvMsgs)
            {
                keys.Add(item.msg.Guid);
            }
            return keys;
        }

        /// <summary>
        /// Each failing check overwrites ErrorText, so only the last failure found is passed on.
        /// Example: an output message with an empty destination IP and no signals reports only the
        /// empty-signal text.
        /// </summary>
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
           
            foreach (var item in sendMsgs)
            {
                // Only outgoing messages are checked for a destination IP.
                if (string.IsNullOrEmpty(item.dstIp))
                {
                    this.ErrorText = "输出消息块中{" + item.msg.Name + "}存在消息配置错误  ： 其中{目的IP}未填";

                }
                // The port must lie in 0 through 65535 inclusive. Example: 65536 or -1 sets the
                // error.
                if (item.dstPort > 65535 || item.dstPort < 0)
                {
                    this.ErrorText = "输出消息块中{" + item.msg.Name + "}存在消息配置错误 ： 其中{目的端口}不在0~65535中";
                }

                if (item.msg.SignalInMsgs.Count() == 0)
                {
                    this.ErrorText = "输出消息块中{" + item.msg.Name + "}的信号为空";
                }
            }

            foreach (var item in recvMsgs)
            {

                if (item.dstPort > 65535 || item.dstPort < 0)
                {
                    this.ErrorText = "输入消息块中{" + item.msg.Name + "}存在消息配置错误  ： 其中{目的端口}不在0~65535中";
                }

                if (item.msg.SignalInMsgs.Count() == 0)
                {
                    this.ErrorText = "输入消息块中{" + item.msg.Name + "}的信号为空";
                }
            }
            
            // The accumulated text, which is empty when nothing failed, goes to the base check,
            // and its result is returned.
            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// Reads a whole text file. FileShare.ReadWrite lets it open a file that another process
        /// still has open for writing. Any failure yields an empty string.
        /// </summary>
        public string GetPyContent(string path)
        {
            string source = "";
            try
            {

                using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                source = reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                source = "";
            }
            return source;
        }

        /// <summary>
        /// Builds the Python code resources from an exported data model rather than from the live
        /// controller state.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var udpcDatamodel = new UdpControllerModel();
            // Copies every key generically, then reads the two lists again with an explicit type
            // so they are typed lists rather than whatever the generic copy produced.
            foreach (var item in DataModel.Keys)
            {
                udpcDatamodel.SetProperty(item, DataModel[item]);
            }
            udpcDatamodel.sendMsgs = DataModel.GetProperty<List<MsgUDP>>("sendMsgs");
            udpcDatamodel.recvMsgs = DataModel.GetProperty<List<MsgUDP>>("recvMsgs");
            List<ICodeResourceService> result = new List<ICodeResourceService>();
            // The library is imported under the WINDHOVER_UDPController alias, which the
            // controller instance expression below relies on.
            LibResourceModel libResourceModel = new LibResourceModel(LibTypeEnum.AssemblyLib, "UDPController", ImportTypeEnum.ImportAs, this.AssemblyName, "WINDHOVER_UDPController");
            
            var service = new ResourceService();
            string codeSnippet = "";
            foreach (var sendMsg in udpcDatamodel.sendMsgs)
            {
                //发送消息块
                if(sendMsg.msg.SignalInMsgs.Count > 0)
                {
                    codeSnippet += sendMsg.msg.GenMsgDataInfoDefineCode() + "\r\n";
                    service.InternalVariables.Add(new VariableInfoModel()
                    {
                        Guid = sendMsg.msg.Guid.GenIcdGuid(),
                        VariableType = VariableType.Object,
                        VariableValue = sendMsg.msg.Guid.GetClassName() + "() "
                    });
                }
                
            }
            foreach (var recvMsg in udpcDatamodel.recvMsgs)
            {
                // Incoming messages get the same treatment, and their definitions follow the
                // outgoing ones in the snippet.
                if (recvMsg.msg.SignalInMsgs.Count > 0)
                {
                    codeSnippet += recvMsg.msg.GenMsgDataInfoDefineCode() + "\r\n";
                    service.InternalVariables.Add(new VariableInfoModel()
                    {
                        Guid = recvMsg.msg.Guid.GenIcdGuid(),
                        VariableType = VariableType.Object,
                        VariableValue = recvMsg.msg.Guid.GetClassName() + "() "
                    });
                }
            }


            service.ImportCodeSnippet = codeSnippet;
            service.LibResourceModels.Add(libResourceModel);
            service.DependentLibs.Add(new PythonLibResource(libResourceModel));

            
            // The controller itself becomes an internal variable keyed by the component Guid and
            // constructed through the imported alias.
            service.InternalVariables.Add(new VariableInfoModel()
            {
                Guid = udpcDatamodel.Guid,
                VariableType = VariableType.Object,
                VariableName = "UDP控制器",
                VariableValue = "WINDHOVER_UDPController.UDPController()"
            });
            // A single service is returned, carrying the snippet, the library references and all
            // internal variables.
            result.Add(service);
            return result;
        }

        /// <summary>
        /// Data holder handed to the Python code generator. Its properties are filled by
        /// GetCodeResourceServices.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            public string ImportCodeSnippet { get; set; }

            public List<IHandleExecuteComponent> GetHandles()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Returns the stored snippet, and the service argument is not used.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return ImportCodeSnippet;
            }

            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            public List<VariableInfoModel> InternalVariables { get; set; } = new List<VariableInfoModel>();
        }
    }
}
