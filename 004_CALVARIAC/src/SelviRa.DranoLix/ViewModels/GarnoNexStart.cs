/*
 * Design-time component that lets the user pick which topics the related controller should
 * capture, then exports that choice and turns it into generated script code. openSetting pulls the
 * topic messages from the controller named by RelevanceControllerGuid and builds one sorted
 * checkbox row per distinct topic name into AllFilterConiditionsList. It also re-checks the names
 * saved in SeleteTopicNameList, and DisplayFilterConiditionsChange then derives the visible rows
 * from that full list using SearchStr and FilterTypeIndex. OkCommand writes the checked names back
 * to SeleteTopicNameList and GarnoNexAnalysisorConfig. ExportProperties packs the selection, the
 * controller's IP and each selected topic's block code into a GarnoNexStartModel, which
 * ResourceService reads to emit either a capture call or a monitor call, depending on a value read
 * from a config file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.Windows;
using SelviRa.Model.Attributes;
using System.IO;
using System.Reflection;
using System.Collections.ObjectModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using Newtonsoft.Json;
using SelviRa.DranoLix.Models.ExportModel;
using static SelviRa.DranoLix.ViewModels.GarnoNexStart;

namespace SelviRa.DranoLix.ViewModels
{
    public class GarnoNexStart : InvokableBase
    {
        #region 资源模板页面

        /// <summary>
        /// 指定模板资源库
        /// </summary>
        const string TemplateUri = "pack://application:,,,/SelviRa.DranoLix;component/Resource/Styles/DranoLixStyles.xaml";
        /// <summary>
        /// Set by ExportProperties and read there to fetch the IP and topic messages; openSetting
        /// uses its own local of the same name instead.
        /// </summary>
        private ILogicDesignItem fartherController;

        /// <summary>
        /// 模板资源库对象由工厂加载
        /// </summary>
        static ResourceDictionary templateDic = new ResourceDictionary()
        { Source = new Uri(TemplateUri) };

        #endregion


        /// <summary>
        /// The three templates come from the static templateDic, which is loaded once for the type;
        /// `as` leaves a template null when its entry is not a ControlTemplate.
        /// </summary>
        public GarnoNexStart() : base()
        {
            ViewTemplate = templateDic["GarnoNexStartViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["GarnoNexStartSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["GarnoNexStartComplexSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.SettingStyle;
            IsResize = false;
        }

        #region UI绑定信息

        /// <summary>
        /// Filled from the related controller's "LoadDdsTopicMessages" attribute, both in
        /// openSetting and again in ExportProperties.
        /// </summary>
        private List<DdsTopicMessage> LoadDdsTopicMessages = new List<DdsTopicMessage>();
        private LoadDdsTopicHelper loadFileTool = new LoadDdsTopicHelper();

        /// <summary>
        /// 用户选择上传话题的string集合
        /// </summary>
        public List<string> SeleteTopicNameList = new List<string>();

        /// <summary>
        /// 开始时绑定的话题与对应YAML文件集合
        /// </summary>
        public Dictionary<string, string> TopicsBlockCodeDic = new Dictionary<string, string>();

        /// <summary>
        /// Garnonex的解析器配置信息
        /// </summary>
        [CloneParameter(CloneMode.DeepClone, 0)]
        public GarnoNexAnalysisorConfig GarnoNexAnalysisorConfig = new GarnoNexAnalysisorConfig
        {
            AutoTestAnalysisorOp = AutoTestAnalysisorOp.Executable,
            CaptureTopicNames = new List<string>()
        };

        /// <summary>
        /// 话题过滤后的名
        /// </summary>
        private string _topicName;

        public string TopicName
        {
            get { return _topicName; }
            set
            {
                if (value != _topicName)
                {
                    SetProperty(ref _topicName, value);
                }
            }
        }

        /// <summary>
        /// 筛选信息（话题名）
        /// </summary>
        private string _searchStr = "";

        public string SearchStr
        {
            get { return _searchStr; }
            set
            {
                if (value != _searchStr)
                {
                    SetProperty(ref _searchStr, value);
                    DisplayFilterConiditionsChange();
                }
            }
        }

        /// <summary>
        /// 筛选信息（下拉框）
        /// </summary>
        private int _filterTypeIndex;

        /// <summary>
        /// 0 shows every row, 1 only checked rows and 2 only unchecked rows; any other value leaves
        /// the visible list empty.
        /// </summary>
        public int FilterTypeIndex
        {
            get { return _filterTypeIndex; }
            set
            {
                if (value != _filterTypeIndex)
                {
                    SetProperty(ref _filterTypeIndex, value, nameof(FilterTypeIndex));
                    DisplayFilterConiditionsChange();
                }
            }
        }

        /// <summary>
        /// 全部选择话题
        /// </summary>
        public bool IsAllTopicCheckedClick = false;

        private bool _isAllTopicChecked;

        /// <summary>
        /// Set by DisplayFilterConiditionsChange and openSetting, and read by
        /// IsAllTopicCheckCommand as the value to apply to every visible row.
        /// </summary>
        public bool IsAllTopicChecked
        {
            get { return _isAllTopicChecked; }
            set
            {
                if (value != _isAllTopicChecked)
                {
                    SetProperty(ref _isAllTopicChecked, value, nameof(IsAllTopicChecked));

                }
            }
        }

        /// <summary>
        /// 用于显示在选项框的listviewcheckbox的itemsource集合
        /// </summary>
        private ObservableCollection<FilterConiditionDisplayViewModel> _displayFilterConiditions;

        public string InititalInfo;

        /// <summary>
        /// 用于显示的itemsource集合更新
        /// </summary>
        private void DisplayFilterConiditionsChange()
        {
            // This clears the collection currently bound before a new sorted one replaces it
            // below, so the filter is always applied to the full AllFilterConiditionsList, not to
            // the previous view.
            DisplayFilterConiditions.Clear();
            foreach (var conidition in AllFilterConiditionsList)
            {
                // Case-insensitive substring match, for example SearchStr "B" keeps "beta" and
                // drops "Alpha"; an empty search keeps every row.
                if (SearchStr == "" || conidition.TopicName.ToLower().Contains(_searchStr.ToLower()))
                {
                    if (FilterTypeIndex == 0)
                    {
                        DisplayFilterConiditions.Add(conidition);
                    }
                    else if (FilterTypeIndex == 1)
                    {
                        if (conidition.IsCheck)
                        {
                            DisplayFilterConiditions.Add(conidition);
                        }
                    }
                    else if (FilterTypeIndex == 2)
                    {
                        if (!conidition.IsCheck)
                        {
                            DisplayFilterConiditions.Add(conidition);
                        }
                    }
                }
            }
            // Assigning through the property setter raises the change notification, so the view
            // rebinds to the new sorted collection.
            var sortedConiditions = DisplayFilterConiditions.OrderBy(x => x.TopicName);
            DisplayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>(sortedConiditions);
            // The header checkbox is ticked only when at least one row is visible and every
            // visible row is checked; an empty view always unticks it.
            if (DisplayFilterConiditions.Count > 0)
            {
                if (DisplayFilterConiditions.All(x => x.IsCheck == true))
                {
                    IsAllTopicChecked = true;
                }
                else
                {
                    IsAllTopicChecked = false;
                }
            }
            else
            {
                IsAllTopicChecked = false;
            }
        }
        /// <summary>
        /// 用于显示的itemsource集合
        /// </summary>
        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public ObservableCollection<FilterConiditionDisplayViewModel> DisplayFilterConiditions
        {
            get
            {
                // The first read with no collection yet triggers a full load from the controller,
                // and openSetting may replace the field before it is returned.
                if (_displayFilterConiditions == null)
                {
                    _displayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>();
                    openSetting();
                }
                return _displayFilterConiditions;
            }
            set
            {
                if (value != _displayFilterConiditions)
                {
                    _displayFilterConiditions = value;
                    RaisePropertyChanged(nameof(DisplayFilterConiditions));
                }
            }
        }

        /// <summary>
        /// 保存用户所选话题名称集合的更新（筛选完成后更新）
        /// </summary>
        public bool UpdateSelectTopicNmaeList()
        {
            // Only rows in the current view are scanned, so a checked row hidden by the filter is
            // left out of the rebuilt list.
            SeleteTopicNameList = new List<string>();
            foreach (FilterConiditionDisplayViewModel condition in DisplayFilterConiditions)
            {
                if (condition.IsCheck)
                {
                    SeleteTopicNameList.Add(condition.TopicName);
                }
            }

            return true;
        }

        private Dictionary<string, string> _topicDic = new Dictionary<string, string>();

        public Dictionary<string, string> TopicDic
        {
            get
            {
                // The field starts non-null, so this rebuild from LoadDdsTopicMessages runs only
                // after TopicDic has been set to null.
                if (_topicDic == null)
                {
                    _topicDic = new Dictionary<string, string>();
                    foreach (var Message in LoadDdsTopicMessages)
                    { 
                        if (!_topicDic.Keys.Contains(Message.TopicName))
                        {
                            _topicDic.Add(Message.TopicName, Message.TopicName);
                        }
                    }
                }
                return _topicDic;
            }
            set
            {
                if (value != _topicDic)
                {
                    _topicDic = value;
                    RaisePropertyChanged(nameof(TopicDic));
                }
            }
        }

        /// <summary>
        /// Holds every topic row regardless of filter; the visible collection is always derived
        /// from it.
        /// </summary>
        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public List<FilterConiditionDisplayViewModel> AllFilterConiditionsList = new List<FilterConiditionDisplayViewModel>();

        public override void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Default)
        {
            base.RefreshNotification(designItem, refreshType);

            // A Default refresh from the related controller reloads the topic list, so rows follow
            // changes in the controller's loaded topics.
            if (designItem == null) return;

            if (designItem.Guid == RelevanceControllerGuid)
            {
                if (refreshType == RefreshTypes.Default)
                {
                    openSetting();

                }
            }
        }


        /// <summary>
        /// 从窗口打开前进行数据加载
        /// </summary>
        public override void OpenSettingView()
        {
            // Reload happens before the base opens the window, so the window shows the
            // controller's current topics.
            openSetting();
            base.OpenSettingView();
        }
        /// <summary>
        /// 从设计界面加载启动
        /// </summary>
        public void openSetting()
        {
            // Without a logic design nothing is reloaded and the previous rows and selection stay
            // as they are.
            if (LogicDesign != null)
            {
                var fartherController = LogicDesign.TotalInvItems
                                                    .Where(x => x.Guid == RelevanceControllerGuid)
                                                    .FirstOrDefault();

                // A missing controller or a null attribute gives an empty list; any other non-list
                // value would fail the cast.
                LoadDdsTopicMessages = (List<DdsTopicMessage>)fartherController?.GetAttribute("LoadDdsTopicMessages") ?? new List<DdsTopicMessage>();
                // The dictionary is cleared and refilled, keyed and valued by topic name, so
                // duplicate messages for the same topic yield one row.
                TopicDic.Clear();

                foreach (var Message in LoadDdsTopicMessages)
                {
                    if (!TopicDic.Keys.Contains(Message.TopicName))
                    {
                        TopicDic.Add(Message.TopicName, Message.TopicName);
                    }
                }

                _displayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>();
                foreach (var topic in TopicDic)
                {
                    // An entry named exactly "topic" gets no row.
                    if (topic.Key != "topic")
                    {
                        FilterConiditionDisplayViewModel condition = new FilterConiditionDisplayViewModel
                        {
                            Key = topic.Key,
                            TopicName = topic.Value
                        };
                        condition.Parent = this;
                        _displayFilterConiditions.Add(condition);
                    }
                }

                // Saved names re-check matching rows; a saved name with no matching topic is
                // simply not found.
                foreach (string selectTopicName in SeleteTopicNameList)
                {
                    FilterConiditionDisplayViewModel selectedCondition = _displayFilterConiditions.Where(x => x.TopicName == selectTopicName).FirstOrDefault();
                    if (selectedCondition != null)
                    {
                        selectedCondition.IsCheck = true;
                    }
                }
                // Rows are sorted by topic name before becoming the master list, so every later
                // view keeps this order.
                var sortedConiditions = _displayFilterConiditions.OrderBy(x => x.TopicName);
                _displayFilterConiditions = new ObservableCollection<FilterConiditionDisplayViewModel>(sortedConiditions);
                AllFilterConiditionsList = _displayFilterConiditions.ToList();
                // All on an empty list is true, but the DisplayFilterConiditionsChange call below
                // resets the flag to false when nothing is visible.
                if (AllFilterConiditionsList.All(x => x.IsCheck == true))
                {
                    IsAllTopicChecked = true;
                }
                else
                {
                    IsAllTopicChecked = false;
                }
                // At this point the visible collection still holds every row, so the selection is
                // rebuilt from all checked rows: saved names that no longer exist are dropped and
                // the rest follow sorted order.
                UpdateSelectTopicNmaeList();
                DisplayFilterConiditionsChange();
            }
        }

        /// <summary>
        /// 重写getattribute方法
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            // Only "SeleteTopicNameList" is exposed; every other name returns null without
            // consulting the base class.
            switch (AttributeName)
            {
                case "SeleteTopicNameList":
                    return SeleteTopicNameList;
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// OK按钮命令，保存选集合后关闭
        /// </summary>
        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand
        {
            get
            {
                if (_ok == null)
                {
                    _ok = new DelegateCommand<Window>(wins =>
                    {
                        // Checked rows are taken from the full list, not the filtered view, so
                        // selections hidden by the current search are kept.
                        List<FilterConiditionDisplayViewModel> selectList = AllFilterConiditionsList.FindAll(x => x.IsCheck == true);
                        SeleteTopicNameList = selectList.Select(x => x.TopicName).ToList();
                        // CaptureTopicNames gets its own list, separate from SeleteTopicNameList,
                        // holding the same names.
                        GarnoNexAnalysisorConfig.CaptureTopicNames = selectList.Select(x => x.TopicName).ToList();
                        // The window is closed only when it is a SettingView; any other window is
                        // left open.
                        if (wins is SettingView sv)
                        {
                            sv.Close();
                        }
                    });
                }
                return _ok;
            }
        }
        private DelegateCommand<Window> _ok = null;

        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand ClearFilterStrCommand
        {
            get
            {
                if (_clearFilterStrCommand == null)
                {
                    _clearFilterStrCommand = new DelegateCommand(() =>
                    {
                        SearchStr = "";
                        // The setter raises change notification and refilters only when the value
                        // differs, so this extra notification also reaches the view when the text
                        // was already empty.
                        RaisePropertyChanged(nameof(SearchStr));
                    });
                }
                return _clearFilterStrCommand;
            }
        }
        private DelegateCommand _clearFilterStrCommand = null;
        /// <summary>
        /// CANCEL按钮命令，关闭窗口
        /// </summary>
        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                if (_cancel == null)
                {
                    _cancel = new DelegateCommand<Window>(wins =>
                    {
                        //手动关闭Window
                        if (wins is SettingView sv)
                        {
                            sv.Close();
                        }
                    });
                }
                return _cancel;
            }
        }
        private DelegateCommand<Window> _cancel = null;
        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand IsAllTopicCheckCommand
        {
            get
            {
                if (_isAllTopicCheckCommand == null)
                {
                    _isAllTopicCheckCommand = new DelegateCommand(() =>
                    {
                        // IsAllTopicCheckedClick is true only while the loop below sets the rows.
                        IsAllTopicCheckedClick = true;
                        // Only visible rows are set, so rows hidden by the filter keep their
                        // state; the value used is the header checkbox's current state.
                        foreach (FilterConiditionDisplayViewModel condition in DisplayFilterConiditions)
                        {
                            condition.IsCheck = IsAllTopicChecked;
                        }
                        IsAllTopicCheckedClick = false;
                    });
                }
                return _isAllTopicCheckCommand;
            }
        }
        private DelegateCommand _isAllTopicCheckCommand = null;

        #endregion

        #region 输出部分

        /// <summary>
        /// 覆盖设置导出参数的方法
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The controller lookup is refreshed on each export only when a logic design exists;
            // otherwise the previously stored controller is reused.
            if (LogicDesign != null)
            {
                //获取上级组件garnonex的guid
                fartherController = LogicDesign.TotalInvItems
                                                .Where(x => x.Guid == RelevanceControllerGuid)
                                                .FirstOrDefault();
            }
            GarnoNexStartModel mod = new GarnoNexStartModel();

            // The base class fills the model's common fields before the component-specific ones
            // are added.
            base.ExportProperties(mod);

            mod.GarnoNexAnalysisorConfig = GarnoNexAnalysisorConfig;
            mod.SeleteTopicNameList = SeleteTopicNameList;

            // With no controller, the IP stays unset and the previously loaded topic messages are
            // used.
            if(fartherController != null)
            {
                //获取ip信息
                mod.IP = (string)fartherController.GetAttribute("GarnonexIP");
                // 获取所有可选topic信息
                LoadDdsTopicMessages = (List<DdsTopicMessage>)fartherController.GetAttribute("LoadDdsTopicMessages");
            }

            // The same dictionary instance is cleared and refilled on each export and then handed
            // to the model.
            TopicsBlockCodeDic.Clear();
            // Each selected name gets the block code of its matching message, and the last match
            // wins when several messages share a name; a selected name with no message gets no
            // entry.
            foreach (string selectTopicName in SeleteTopicNameList)
            {
                foreach (var Message in LoadDdsTopicMessages)
                {
                    if (selectTopicName == Message.TopicName)
                    {
                        // A null or empty block code is stored as an empty string, so the exported
                        // dictionary holds no null values.
                        if (string.IsNullOrEmpty(Message.BlockCode))
                        {
                            TopicsBlockCodeDic[selectTopicName] = "";
                        }
                        else
                        {
                            TopicsBlockCodeDic[selectTopicName] = Message.BlockCode;
                        }

                    }
                }
            }
            mod.TopicsBlockCodeDic = TopicsBlockCodeDic;

            // The parent guid lets the code generator look up the controller's variable name in
            // the monitor branch.
            mod.fatherGuid = RelevanceControllerGuid;
            return mod;
        }

        #region  获取资源文件
        /// <summary>
        /// One ResourceService wraps the exported model and supplies this block's generated code.
        /// </summary>
        public override List<Interfaces.ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<Interfaces.ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();

            ResourceService service = new ResourceService(DataModel);
            codeResourceServices.Add(service);

            return codeResourceServices;
        }

        #endregion

        #region 实现资源接口类
        /// <summary>
        /// It turns an exported GarnoNexStartModel into block code for the code generator.
        /// </summary>
        public class ResourceService : Interfaces.IPyCodeResourceService
        {
            GarnoNexStartModel dataModel;
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new GarnoNexStartModel();

                // Every key/value pair of the exported model is copied first; the four
                // component-specific values are then read again through typed GetProperty calls.
                foreach (var kv in DataModel)
                {
                    dataModel.SetProperty(kv.Key, kv.Value);
                }
                dataModel.GarnoNexAnalysisorConfig = DataModel.GetProperty<GarnoNexAnalysisorConfig>("GarnoNexAnalysisorConfig");
                dataModel.SeleteTopicNameList = DataModel.GetProperty<List<string>>("SeleteTopicNameList");
                dataModel.TopicsBlockCodeDic = DataModel.GetProperty<Dictionary<string, string>>("TopicsBlockCodeDic");
                dataModel.fatherGuid = DataModel.GetProperty<string>("fatherGuid");
            }

            #region 自定义方法

           /// <summary>
           /// The file is read relative to the current working directory. The text after the first
           /// '=' on its fourth line, trimmed of spaces, is parsed as an integer: a fourth line "x
           /// = 2" yields 2. A missing file, fewer than four lines, no '=' or a non-number all
           /// return 0.
           /// </summary>
           public int ReadConvertConfig()
            {
                int convertCurrentType = 0;
                try
                {
                    var lines = File.ReadAllLines("DdsConvertGarnonexConfig.txt");
                    convertCurrentType = int.Parse(lines[3].ToString().Split('=')[1].Trim(' '));
                }
                catch (Exception)
                {
                }
                return convertCurrentType;

            }
            #endregion

            #region 必然生成的模块
            /// <summary>
            /// 导出阻塞块模块
            /// </summary>
            public Interfaces.CodeGenerator.BlockResourceModel GetBlockResourceModel(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                // Without a code management service, the block is still returned with its guid and
                // name but no code.
                if (varManageService == null)
                    return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                // The logic snippet is indented one level inside the block.
                string logicCode = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);

                return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid, dataModel.Name, logicCode);
            }

            public List<LibResource> DependentLibs => throw new NotImplementedException();

            public List<VariableInfoModel> InternalVariables => throw new NotImplementedException();
            public List<LibResourceModel> LibResourceModels => throw new NotImplementedException();

            public string GetImportCodeSnippet(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                throw new NotImplementedException();
            }


            public string GetLogicCodeSnippet(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                // The analysis config and the topic-to-block-code dictionary are serialized to
                // JSON and embedded directly in the generated code.
                string analysisorConfigJson = JsonConvert.SerializeObject(dataModel.GarnoNexAnalysisorConfig);
                string startComment = "'\\nGarnonex开始采集 \\n选择的主题:\\n";
                foreach (string topicName in dataModel.SeleteTopicNameList)
                {

                    startComment += topicName + "\\t";
                }


                startComment += "'";
                string codeStr = "";

                string topicsBlockCodeJson = JsonConvert.SerializeObject(dataModel.TopicsBlockCodeDic);

                // The file is read each time code is generated, so changing it affects the next
                // generation without reloading the component.
                int convertCurrentType = ReadConvertConfig();

                // Convert or Both takes the capture path; every other value, including 0 from a
                // failed read, takes the monitor path.
                if (convertCurrentType == (int)ConvertCurrent.Convert || convertCurrentType == (int)ConvertCurrent.Both)
                {
                    // This emits two lines: a StartCaptrue call with the IP and config JSON as
                    // quoted strings, then an assignment of the block-code JSON to the
                    // controller's config.
                    codeStr = "WINDHOVER_GarnonexController.StartCaptrue('" + dataModel.IP + "'," + "'" + analysisorConfigJson + "')\r\nWINDHOVER_GarnonexController.config=" + topicsBlockCodeJson;
                }
                else
                {
                    // Each name is wrapped in single quotes and joined into a bracketed list:
                    // topics a and b give ['a','b'], and an empty selection gives [].
                    List<string> topicList = new List<string>();
                    foreach (var topicname in dataModel.SeleteTopicNameList)
                    {
                        topicList.Add("'" + topicname + "'");
                    }
                    string topicstr= "[" + string.Join(",", topicList) + "]";
                    // The parent controller's generated variable name is the receiver for both
                    // emitted lines.
                    var cppReciver = varManageService.GetVarName(dataModel.fatherGuid);
                    codeStr = cppReciver + ".StartMonitor(" + topicstr + ")" + "\r\n" + cppReciver + ".TopicsBlockCodeDic = " + topicsBlockCodeJson;
                }
                return codeStr;
            }
            #endregion

            #region 资源接口中不需要实现的方法

            List<LibResource> IDependencies.DependentLibs => throw new NotImplementedException();

            List<VariableInfoModel> Interfaces.ComponentInterface.ResourceClass.IInternalVariables.InternalVariables => throw new NotImplementedException();


            #endregion
        }


        #endregion
        #endregion
    }
}
