/*
 * Holds a 1553 controller component's list of messages, lets the user edit, import and export that
 * list, and feeds it to the host as variables, structures, error text and Python code resources.
 * Editing happens on ConfigMsgsViewModel, which is built from ConfigMsgs the first time it is
 * read. OkCommand copies the edited models back into ConfigMsgs and writes the whole controller to
 * a JSON project file. All host-facing overrides (GetVariables, GetStructures, CheckError,
 * ExportProperties, GetVariableChangeList) read ConfigMsgs, so they only see edits after OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using SelviRa.CodeGenerator.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.MsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Msg1553ControllerComponents.Models.ExportModel;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Windows;
using HandyControl.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using MenuItem = System.Windows.Controls.MenuItem;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;

namespace SelviRa.Msg1553ControllerComponents.ViewModels
{
    /// <summary>
    /// View model and settings logic for the 1553 controller block; all host integration goes
    /// through the ControllerBase overrides further down.
    /// </summary>
    class Msg1553Controller : ControllerBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.Msg1553ControllerComponents;component/Resource/Styles/Msg1553ControllerComponentsStyles.xaml";
        /// <summary>
        /// Loaded once in the static constructor and shared by every instance; each constructor
        /// reads its templates from it by key.
        /// </summary>
        private static ResourceDictionary templateDic;

        static Msg1553Controller()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };

        }
        /// <summary>
        /// Backing fields for CardId, ChannelId and CardName; CardId is later written into the
        /// generated controller constructor call.
        /// </summary>
        public int cardId = 0;
        public int channelId = 0;
        /// <summary>
        /// Saved message list. It changes only when OK is pressed, and is the source for the lazy
        /// view-model collection, serialization and code generation.
        /// </summary>
        public List<Msg1553> ConfigMsgs = new List<Msg1553>();
        public string cardName = "CHR31XXX";

        /// <summary>
        /// Created lazily from ConfigMsgs; after that first read it is not rebuilt, so later
        /// changes to ConfigMsgs alone do not reach the editor.
        /// </summary>
        private ObservableCollection<Msg1553ViewModel> configMsgsViewModel;
        private Msg1553ViewModel selectMsg;
        private DelegateCommand<object> addMsg;
        private DelegateCommand<object> delMsg;
        private DelegateCommand<object> load1553NetIcdConfig;
        private DelegateCommand<Window> _OkCommand;
        private DelegateCommand<Window> _CancelCommand;
        /// <summary>
        /// Starts hidden, so the tip text shows until a message is selected.
        /// </summary>
        private Visibility _isSelectMsg = Visibility.Hidden;
        private DelegateCommand<object> export1553Net;

        /// <summary>
        /// Remembered from the last successful export dialog so OpenGenFile can open its folder.
        /// </summary>
        public string ExportFilePath = "";

        /// <summary>
        /// Both SettingTemplate and ComplexSettingTemplate use the same dictionary key, so the
        /// normal and complex settings views share one template; the block has a fixed 100 by 125
        /// size and cannot be resized.
        /// </summary>
        public Msg1553Controller()
        {
            this.ViewTemplate = templateDic["Msg1553ControllerViewTemplate"] as ControlTemplate;//控件模板
            this.SettingTemplate = templateDic["Msg1553ControllerComplexSettingTemplate"] as ControlTemplate;//设置模板
            this.ComplexSettingTemplate = templateDic["Msg1553ControllerComplexSettingTemplate"] as ControlTemplate;//复杂设置模板
            this.Width = 100;
            this.Height = 125;
            this.IsResize = false;

        }

        public int CardId
        {
            get { return cardId; }
            set
            {
                SetProperty(ref cardId, value);
            }
        }

        public int ChannelId
        {
            get { return channelId; }
            set
            {
                SetProperty(ref channelId, value);
            }
        }

        public string CardName
        {
            get { return cardName; }
            set
            {
                SetProperty(ref cardName, value);
            }
        }

        /// <summary>
        /// Tree items that are not Msg1553ViewModel become null, which the SelectMsg setter
        /// ignores, so the previous selection stays.
        /// </summary>
        public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectMsg = e.NewValue as Msg1553ViewModel;
        }
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public ObservableCollection<Msg1553ViewModel> ConfigMsgsViewModel
        {
            get
            {
                // First read wraps each stored Msg1553 in a new view model; the wrapper holds the
                // model, which OkCommand later copies back.
                if (configMsgsViewModel == null)
                {
                    configMsgsViewModel = new ObservableCollection<Msg1553ViewModel>();
                    foreach (var item in ConfigMsgs)
                    {
                        configMsgsViewModel.Add(new Msg1553ViewModel(item));
                    }
                }
                return configMsgsViewModel;
            }
            set
            {
                if (value != configMsgsViewModel)
                {
                    configMsgsViewModel = value;
                    RaisePropertyChanged("ConfigMsgsViewModel");
                }
            }
        }
        /// <summary>
        /// A null value is ignored entirely, so selection can never be cleared through this setter;
        /// a non-null value always shows the detail panel even if it is already selected.
        /// </summary>
        [JsonIgnore]
        public Msg1553ViewModel SelectMsg
        {
            get => selectMsg;
            set
            {
                if (value != null)
                {
                    isSelectMsg = Visibility.Visible;
                    isDisplayTip = Visibility.Hidden;
                    RaisePropertyChanged(nameof(isDisplayTip));
                    RaisePropertyChanged(nameof(isSelectMsg));
                }
                
                // Change notification fires only when the selection really changes, unlike the
                // visibility updates above.
                if (value != null && value != selectMsg)
                {
                    selectMsg = value;
                    RaisePropertyChanged("SelectMsg");
                }
            }
        }
        /// <summary>
        /// Raises isDisplayTip too, because that property is derived from this one and has no field
        /// of its own.
        /// </summary>
        [JsonIgnore]
        public Visibility isSelectMsg
        {
            get => _isSelectMsg;
            set
            {
                if (value != _isSelectMsg)
                {
                    //判断是否选中消息
                    _isSelectMsg = value;
                    RaisePropertyChanged(nameof(isSelectMsg));
                    RaisePropertyChanged(nameof(isDisplayTip));
                    
                }
            }
        }
        /// <summary>
        /// Always the opposite of isSelectMsg: Hidden gives Visible, any other value gives Hidden.
        /// </summary>
        public Visibility isDisplayTip
        {
            get
            {
                if (isSelectMsg == Visibility.Hidden)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }

            // Empty setter, so assignments such as the one in DelMsgFunc change nothing; the value
            // follows isSelectMsg.
            set { }
        }
        public override void OpenSettingView()
        {
            base.OpenSettingView();
        }
        /// <summary>
        /// Each command property creates its DelegateCommand on first access and returns the same
        /// instance afterwards.
        /// </summary>
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<object> AddMsg
        {
            get
            {
                if (addMsg == null)
                {
                    addMsg = new DelegateCommand<object>(AddMsgFunc);//添加消息
                }
                return addMsg;
            }
        }
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<object> DelMsg
        {
            get
            {
                if (delMsg == null)
                {
                    delMsg = new DelegateCommand<object>(DelMsgFunc);//删除消息
                }
                return delMsg;
            }
        }
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<object> Load1553NetIcdConfig
        {
            get
            {
                if (load1553NetIcdConfig == null)
                {
                    load1553NetIcdConfig = new DelegateCommand<object>(Load1553NetIcdConfigFunc);//导入消息
                }
                return load1553NetIcdConfig;
            }
        }

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand
        {
            get
            {
                if (_OkCommand == null)
                    _OkCommand = new DelegateCommand<Window>((wins) =>
                    {
                        // Replaces the saved list with the edited models in collection order; this
                        // is the only place ConfigMsgs takes editor changes.
                        ConfigMsgs.Clear();
                        foreach (var item in ConfigMsgsViewModel)
                        { ConfigMsgs.Add(item.model); }
                        // Relative path, so the file lands in the process's current working
                        // directory.
                        string projectFilePath = @".\1553Project.json";
                        try
                        {
                            // Serializes the controller itself; properties marked JsonIgnore, such
                            // as the view-model collection and commands, are left out. Any write
                            // error is swallowed and the window still closes.
                            string projectJson = JsonConvert.SerializeObject(this);
                            File.WriteAllText(projectFilePath, projectJson, Encoding.UTF8);
                        }
                        catch (Exception)
                        {
                        }

                        // Only a SettingView window is closed; other windows or null are left
                        // alone.
                        if (wins != null && wins is SelviRa.Toolkit.Windows.SettingView)
                        {
                            wins.Close();
                        }
                    });
                return _OkCommand;
            }
        }
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                // Closes without copying to ConfigMsgs, so the saved list stays as it was while
                // the view-model collection keeps any edits made.
                if (_CancelCommand == null)
                     _CancelCommand = new DelegateCommand<Window>((wins) =>
                    {
                        if (wins != null && wins is SelviRa.Toolkit.Windows.SettingView)
                        {
                            wins.Close();
                        }
                    });
                return _CancelCommand;
            }
        }
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<object> Export1553Net
        {
            get
            {
                if (export1553Net == null)
                {
                    export1553Net = new DelegateCommand<object>(Export1553NetFunc);//导出消息
                }
                return export1553Net;
            }
        }
        /// <summary>
        /// Picks a default name not yet used. With names 新消息1 and 新消息2 taken, iter goes 1 (新消息1
        /// again), then 2, then 3, and 新消息3 is chosen.
        /// </summary>
        public void AddMsgFunc(object obj)
        {
            var msgNames = new List<string>();
            foreach (var item in ConfigMsgsViewModel)
            {
                msgNames.Add(item.model.msg.Name);
            }
            var nameIter = "新消息1";
            int iter = 0;
            while (msgNames.Contains(nameIter))
            {
                iter++;
                nameIter = $"新消息{iter}";
            }
            // The new message is added to the editor collection only; ConfigMsgs gets it when OK
            // is pressed.
            var msg1553 = new Msg1553ViewModel(new Msg1553());
            msg1553.MsgStruct.Name = nameIter;
            ConfigMsgsViewModel.Add(msg1553);
        }
        public void DelMsgFunc(object obj)
        {
            // Removing a selection that is not in the collection just returns false.
            ConfigMsgsViewModel.Remove(SelectMsg);
            // A blank view model is assigned instead of null, because the setter ignores null; it
            // also makes the setter show the detail panel again.
            SelectMsg = new Msg1553ViewModel(new Msg1553());
            // Hides the detail panel after the assignment above showed it, which in turn makes the
            // tip visible.
            isSelectMsg = Visibility.Hidden;
            isDisplayTip = Visibility.Visible;
        }

        /// <summary>
        /// Writes the editor's messages, not ConfigMsgs, as JSON into the chosen file, under
        /// Icd.Arinc289Msgs; Load1553NetIcdConfigFunc reads the same layout back.
        /// </summary>
        public void Export1553NetFunc(object obj)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = ".1553";//扩展名
            dialog.Filter = "Excel Files (*.1553)|*.1553|All files(*.*)|*.*";//过滤器
            dialog.FileName = "1553控制器导出";//默认文件名
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Set before serializing, so the path is kept even if the export then fails.
                    ExportFilePath = dialog.FileName;
                    var exportIcd = new ExportIcd();
                    exportIcd.Icd.Arinc289Msgs = new List<Arinc289Msgs>();
                    foreach (var item in ConfigMsgsViewModel)
                    {
                        var arinc289Msg = new Arinc289Msgs();
                        // Converts "BC" to 0 and "RTn" to n; an empty address shows an error and
                        // then makes int.Parse throw, so the catch below reports the export as
                        // failed.
                        arinc289Msg.DstAddr = getIntFromRtAddr(item.model.dstAddr,item);
                        arinc289Msg.DstSubAddr = item.model.dstSubAddr;
                        arinc289Msg.SrcAddr = getIntFromRtAddr(item.model.srcAddr,item);
                        arinc289Msg.SrcSubAddr = item.model.srcSubAddr;
                        arinc289Msg.Cycle = item.model.cycle;
                        // Periodic messages export as 0 and non-periodic as 1; import maps 0 back
                        // to periodic and every other value to non-periodic.
                        arinc289Msg.TransferKind = Convert.ToInt32(!item.model.isPeriod);
                        arinc289Msg.MsgStruct = item.model.msg;
                        arinc289Msg.Name = item.model.msg.Name;
                        exportIcd.Icd.Arinc289Msgs.Add(arinc289Msg);
                    }
                    string data =  JsonConvert.SerializeObject(exportIcd);
                    File.WriteAllText(ExportFilePath, data);
                }
                catch (Exception)
                {
                    HandyControl.Controls.Growl.Error("导出消息失败");
                }
            }
        }
        /// <summary>
        /// Opens a file browser in the folder of the last export so the user can see the output;
        /// the dialog result is not used.
        /// </summary>
        public void OpenGenFile()
        {
            var filebrower = new System.Windows.Forms.OpenFileDialog();
            string path = "";
            // Returns early when that folder does not exist, so no dialog appears before a
            // successful export path exists.
            path = System.IO.Path.GetDirectoryName(ExportFilePath);
            if (!Directory.Exists(path))
            {
                return;
            }
            filebrower.InitialDirectory = path;
            filebrower.Title = "消息导出文件目录";
            filebrower.ShowDialog();
        }

        /// <summary>
        /// Replaces the editor's messages with those in a .1553 JSON file, restoring the previous
        /// list if anything in the read or parse throws.
        /// </summary>
        public void Load1553NetIcdConfigFunc(object obj)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Title = "请选择1553网络json配置";
            dialog.Filter = "1553文件(*.1553)|*.1553";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Snapshot taken before clearing so the catch can put the old messages back.
                var oldMsgs = ConfigMsgsViewModel.ToList();
                try
                {
                    JObject jo = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(dialog.FileName));

                    ConfigMsgsViewModel.Clear();
                    // When Icd exists but has no Arinc289Msgs, the method returns with the editor
                    // list already cleared and nothing restored. A missing Icd makes the indexer
                    // chain throw, which goes to the catch.
                    if (jo["Icd"]["Arinc289Msgs"] == null)
                        return;
                    foreach (var msg in jo["Icd"]["Arinc289Msgs"])
                    {
                        int srcAddr = msg["SrcAddr"].ToObject<int>();
                        int srcSubAddr = msg["SrcSubAddr"].ToObject<int>();
                        int dstAddr = msg["DstAddr"].ToObject<int>();
                        int dstSubAddr = msg["DstSubAddr"].ToObject<int>();
                        int cycle = msg["Cycle"].ToObject<int>();
                        int transferKind = msg["TransferKind"].ToObject<int>();
                        var msg1553 = new Msg1553();

                        msg1553.srcAddr = getRtAddrFromInt(srcAddr);
                        msg1553.srcSubAddr = srcSubAddr;
                        msg1553.dstAddr = getRtAddrFromInt(dstAddr);
                        msg1553.dstSubAddr = dstSubAddr;
                        msg1553.cycle = cycle;
                        // Only 0 means periodic; 1 or any other number gives a non-periodic
                        // message.
                        if (transferKind == 0)
                        {
                            msg1553.isPeriod = true;
                        }
                        else
                        {
                            msg1553.isPeriod = false;
                        }

                        var msgStruct = msg["MsgStruct"].ToString();
                        msg1553.msg = JsonConvert.DeserializeObject<MsgDataInfo>(msgStruct);
                        // Each imported message gets fresh Guids, so importing the same file twice
                        // does not reuse identifiers.
                        msg1553.msg.RefreshGuid();
                        // The outer Name field overrides whatever name the embedded structure
                        // carried.
                        msg1553.msg.Name = msg["Name"].ToString();
                        ConfigMsgsViewModel.Add(new Msg1553ViewModel(msg1553));
                    }
                    Growl.Success("导入完成");
                }
                catch
                {
                    //导入失败时恢复原有消息
                    ConfigMsgsViewModel.Clear();
                    // Restores the snapshot; ConfigMsgs is untouched throughout, so only the
                    // editor view needed restoring.
                    ConfigMsgsViewModel.AddRange(oldMsgs);
                    Growl.Error("导入消息失败");
                }
            }
        }
        /// <summary>
        /// 0 maps to "BC" and any other number to "RT" plus the number, e.g. 5 gives "RT5", the
        /// reverse of getIntFromRtAddr.
        /// </summary>
        private string getRtAddrFromInt(int rtAddr)
        {
            
            if (rtAddr == 0)
            {
                return "BC";
            }
            else
            {
                return "RT" + rtAddr.ToString();
            }
        }
        private int getIntFromRtAddr(string rtAddr,Msg1553ViewModel msg1553ViewModel)
        {
            // Only shows a notification; execution continues into the parse below.
            if(string.IsNullOrEmpty(rtAddr))
            {
                HandyControl.Controls.Growl.Error(msg1553ViewModel.model.msg.Name + "存在地址为空");
            }
            if (rtAddr == "BC")
            {
                return 0;
            }
            else
            {
                // Strips every "RT" and parses the rest, e.g. "RT12" gives 12; text that is not a
                // number after stripping throws FormatException.
                return int.Parse(rtAddr.Replace("RT",""));
            }
        }
        /// <summary>
        /// Only "ConfigMsgs" is recognized; every other name returns null.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            if (AttributeName == "ConfigMsgs")
            {
                return ConfigMsgs;
            }
            return null;
        }

        /// <summary>
        /// 获取非基础信息变量
        /// </summary>
        /// <param name="IsSelfBuilt">是否是自带变量</param>
        /// <returns>变量集合</returns>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Structures are gathered first with IsSelfBuilt false, then filtered per message by
            // Guid to fill each variable's ObjectValues.
            var structures = this.GetStructures(false);
            var vars = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                for (var i = 0; i < ConfigMsgs.Count; i++)
                {

                    if (ConfigMsgs[i].msg.SignalInMsgs.Count > 0)
                    {
                        var objectValues = new ObservableCollection<StructureInfoModel>();
                        // The message Guid is the key that ties a variable to the structures
                        // GetStructures produced for that message.
                        objectValues.AddRange(structures.Where(x => x.Guid == ConfigMsgs[i].msg.Guid));
                        vars.Add(new VariableInfoModel()
                        {
                            Guid = ConfigMsgs[i].msg.Guid,
                            VariableName = ConfigMsgs[i].msg.Name,
                            VariableValue = "",
                            VariableType = VariableType.Object,
                            ObjectDefineGuid = ConfigMsgs[i].msg.Guid,
                            ObjectValues = objectValues,
                            Region = this.Region,
                            VariableSource = VariableSourceEnum.InnerVariable,
                            FatherId = this.FatherId
                        });
                    }
                }
            }
            return vars;
        }
        /// <summary>
        /// Adds one set of structure models per message that has at least one signal, the same
        /// filter used by GetVariables and code generation.
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structs = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                foreach (var item in ConfigMsgs)
                {
                    // Messages with no signals add nothing here and get no variable or generated
                    // class either.
                    if (item.msg.SignalInMsgs.Count > 0)
                    {
                        structs.AddRange(item.msg.MsgDataInfoConvertToSignalInMsg().GenStructureInfoModels());
                    }
                }
            }
            return structs;
        }
        /// <summary>
        /// Each failed check overwrites ErrorText, so only the last failing check of the last
        /// failing message is reported; an empty result means no message failed.
        /// </summary>
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
            foreach (var item in ConfigMsgs)
            {
                if (string.IsNullOrEmpty(item.srcAddr))
                {
                    this.ErrorText = "消息块中{" + item.msg.Name + "}存在消息配置错误  ： 其中{源地址}未选";
                }
                if (string.IsNullOrEmpty(item.dstAddr))
                {
                    this.ErrorText = "消息块中{" + item.msg.Name + "}存在消息配置错误  ： 其中{目标地址}未选";
                }
                // Checked last, so a message with no signals reports that rather than a missing
                // address.
                if (item.msg.SignalInMsgs.Count()==0)
                {
                    this.ErrorText = "消息块中{" + item.msg.Name + "}的信号为空";
                }
            }

            // The collected text is handed to the base check to combine with its own.
            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// Copies base properties and then the card settings and the saved list by reference, not
        /// the editor's view models.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            Msg1553ControllerModel model = new Msg1553ControllerModel();
            base.ExportProperties(model);
            model.CardId = this.CardId;
            model.ChannelId = this.ChannelId;
            model.CardName = this.CardName;
            model.ConfigMsgs = this.ConfigMsgs;
            return model;
        }

        /// <summary>
        /// Adds every message's Guid, including messages without signals that produce no variable.
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var keys = base.GetVariableChangeList(Keys);
            foreach (var item in ConfigMsgs)
            {
                keys.Add(item.msg.Guid);
            }
            return keys;
        }

        /// <summary>
        /// Builds one Python code resource from a generic element model: properties are copied by
        /// key, then ConfigMsgs is read explicitly as a typed list.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            Msg1553ControllerModel dataModel = new Msg1553ControllerModel();
            foreach (var item in DataModel.Keys)
            {
                ObjHelper.SetProperty(dataModel, item, DataModel[item]);
            }
            dataModel.ConfigMsgs = ObjHelper.GetProperty<List<Msg1553>>(DataModel, "ConfigMsgs");
            var services = new List<ICodeResourceService>();

            // The controller assembly is imported under an alias, which the controller variable
            // below uses in its constructor call.
            var lib = new LibResourceModel(LibTypeEnum.AssemblyLib, "MIL1553BController", ImportTypeEnum.ImportAs, this.AssemblyName, "WINDHOVER_MIL1553BController");
            var service = new ResourceService();
            string icdCodeSnippet = "";

            // The snippet starts with the wildcard import, followed by one generated class
            // definition per message with signals, each on its own CRLF-terminated line.
            var importSnippet = "from MIL1553BController import *";
            icdCodeSnippet += importSnippet + "\r\n";
            foreach (var item in dataModel.ConfigMsgs)
            {
                if (item.msg.SignalInMsgs.Count > 0)
                {
                    icdCodeSnippet += item.msg.GenMsgDataInfoDefineCode() + "\r\n";
                    // Each message also becomes an object variable whose value constructs its
                    // generated class, keyed by a Guid derived from the message Guid.
                    service.InternalVariables.Add(new VariableInfoModel()
                    {
                        Guid = CodeGeneratorCoreHelper.GenIcdGuid(item.msg.Guid),
                        VariableType = VariableType.Object,
                        VariableValue = item.msg.Guid.GetClassName() + "() "
                    });
                }
            }

            service.ImportCodeSnippet = icdCodeSnippet;
            service.LibResourceModels.Add(lib);
            service.DependentLibs.Add(new PythonLibResource(lib));
            // The controller variable is built from the card id; for CardId 2 its value is
            // WINDHOVER_MIL1553BController.MIL1553BController(2).
            service.InternalVariables.Add(new VariableInfoModel()
            {
                Guid = dataModel.Guid,
                VariableType = VariableType.Object,
                VariableName = "1553控制器",
                VariableValue = $"WINDHOVER_MIL1553BController.MIL1553BController({dataModel.CardId})"
            });
            
            services.Add(service);
            return services;
        }


        /// <summary>
        /// Plain holder for the generated snippet, libraries and variables; nothing in it runs code
        /// of its own.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            public string ImportCodeSnippet { get; set; }
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<VariableInfoModel> InternalVariables { get; set; } = new List<VariableInfoModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            /// <summary>
            /// Returns a new empty list on each call, so this resource adds no handles.
            /// </summary>
            public List<IHandleExecuteComponent> GetHandles()
            {
                return new List<IHandleExecuteComponent>();
            }

            /// <summary>
            /// The management service argument is not used; the snippet assembled in
            /// GetCodeResourceServices is returned as stored.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return this.ImportCodeSnippet;
            }
        }
    }


}
