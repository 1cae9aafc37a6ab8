/*
 * Holds the settings of a controller component that points at an Fcicd.xml and a topic.csv
 * resource, and turns them into a list of DDS topic messages and into code-generation resources.
 * The constructor restores the settings from the stored JSON Parameter string and calls LoadFile,
 * and the settings window's OK command calls it again. GetVariables gathers the topic names chosen
 * in the GarnoNexStart items linked to this controller into recvParameter and sendParameter.
 * ExportProperties copies these into the exported model, and GetCodeResourceServices reads them
 * back from the data model when it builds the DDS controller variable. Whether that variable is
 * emitted depends on a number read from DdsConvertGarnonexConfig.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Windows;
using HandyControl.Controls;
using Newtonsoft.Json;
using Prism.Commands;
using SelviRa.DranoLix.Models.ExportModel;
using SelviRa.Model.InnerModel.Assembly;
using SelviRa.SelveZa.Helper;

namespace SelviRa.DranoLix.ViewModels
{
    /// <summary>
    /// One name/value entry of the JSON list stored in Parameter. The constructor reads the entries
    /// by position, so it does not consult PropertyName.
    /// </summary>
    internal class ParameterModel
    {
        public string PropertyName { get; set; }
        public string Value { get; set; }
    }

    public class GarnoNexController : ControllerBase
    {
        /// <summary>
        /// Pack URI of the resource dictionary in this assembly that holds the view and setting
        /// templates Init looks up by key.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.DranoLix;component/Resource/Styles/DranoLixStyles.xaml";
        private static ResourceDictionary templateDic;

        /// <summary>
        /// Loads the dictionary once per type, so every instance shares the same template objects
        /// and the XAML is not parsed again for each controller.
        /// </summary>
        static GarnoNexController()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        public VarInputMode InputMode { get { return _inputMode; } set { SetProperty(ref _inputMode, value); } }
        /// <summary>
        /// 加载消息
        /// </summary>
        public List<DdsTopicMessage> LoadDdsTopicMessages = new List<DdsTopicMessage>();

        public string GarnonexIP { get { return _garnonexIP; } set { SetProperty(ref _garnonexIP, value); } }

        public string SelectedTopicPath { get { return _SelectedTopicPath; } set { SetProperty(ref _SelectedTopicPath, value); } }
        public string SelectedFcicdPath { get { return _SelectedFcicdPath; } set { SetProperty(ref _SelectedFcicdPath, value); } }
        public string SelectedCopyPath { get { return _SelectedCopyPath; } set { SetProperty(ref _SelectedCopyPath, value); } }

        public int ConvertCurrentType = 0;
        /// <summary>
        /// Python list literals built by GetVariables, e.g. "['A','B']". They stay empty until
        /// GetVariables runs with isBuiltIncomponent true, and ExportProperties copies them as they
        /// are at that moment.
        /// </summary>
        public string sendParameter = "";
        public string recvParameter = "";

        private VarInputMode _inputMode = VarInputMode.Manual;

        private string _garnonexIP = "127.0.0.1";
        private string _SelectedTopicPath = "";
        private string _SelectedFcicdPath = "";

        private string _SelectedCopyPath = "";

        /// <summary>
        /// Applies only the templates and default size. No paths are set, so no files are loaded.
        /// </summary>
        public GarnoNexController()
        {
            Init();
        }
        public GarnoNexController(ComponentModel componentModel)
        {
            Init();
            InitDefaultData(componentModel);
            // Parameter holds a JSON array of ParameterModel entries read by position: 0 is the
            // IP, 1 the Fcicd.xml path, 2 the topic.csv path, and an optional 3 the copy-info
            // path. A null result skips both the restore and the load.
            List<ParameterModel> parameters = JsonHelper.DeserializeObject<List<ParameterModel>>(this.Parameter);

            if (parameters != null)
            {
                // An empty value leaves the default in place, e.g. the IP stays 127.0.0.1.
                if (!string.IsNullOrEmpty(parameters[0].Value))
                {
                    this.GarnonexIP = parameters[0].Value;
                }
                if (!string.IsNullOrEmpty(parameters[1].Value))
                {
                    this.SelectedFcicdPath = parameters[1].Value;
                }
                if (!string.IsNullOrEmpty(parameters[2].Value))
                {
                    this.SelectedTopicPath = parameters[2].Value;
                }
                // The fourth entry is optional, so its presence is checked before it is indexed.
                if (parameters.Count() >= 4 && !string.IsNullOrEmpty(parameters[3].Value))
                {
                    this.SelectedCopyPath = parameters[3].Value;
                }

                // Loads right after the paths are restored, so LoadDdsTopicMessages is filled for
                // a saved component. LoadFile reports problems through Growl rather than throwing.
                LoadFile();
            }
        }

        /// <summary>
        /// Shared by both constructors. It picks the view and setting templates from the static
        /// dictionary by key, where a missing key or a non-template value gives null, and fixes the
        /// size at 100 by 125.
        /// </summary>
        private void Init()
        {
            this.ViewTemplate = templateDic["GarnoNexControllerViewTemplate"] as ControlTemplate;
            this.SettingTemplate = templateDic["GarnoNexControllerSettingTemplate"] as ControlTemplate;

            //相关控制器的默认参数
            Width = 100;
            Height = 125;
            IsResize = false;//屏蔽设计图中的设定组件大小

        }

        /// <summary>
        /// 加载文件
        /// </summary>
        public void LoadFile()
        {
            // Checks both required paths and reports every missing one before stopping, so the
            // user sees all problems at once. The paths are resolved through ProjectHelper, and
            // the files are read only when both are set and both exist. The copy-info path is not
            // checked here.
            bool pathsSelected = true;
            if (string.IsNullOrEmpty(SelectedFcicdPath))
            {
                Growl.Error("未选择Fcicd.xml文件");
                pathsSelected = false;
            }
            if (string.IsNullOrEmpty(SelectedTopicPath))
            {
                Growl.Error("未选择topic.csv文件");
                pathsSelected = false;
            }
            if (pathsSelected)
            {
                string absFcicdPath = ProjectHelper.Instance.GetProjectNodeFullPath(SelectedFcicdPath);
                string absTopicPath = ProjectHelper.Instance.GetProjectNodeFullPath(SelectedTopicPath);
                string absCopyPath = ProjectHelper.Instance.GetProjectNodeFullPath(SelectedCopyPath);
                bool filesExist = true;
                //判断文件是否存在
                if (File.Exists(absFcicdPath) == false)
                {
                    Growl.Error("资源中不存在Fcicd.xml文件");
                    filesExist = false;
                }
                if (File.Exists(absTopicPath) == false)
                {
                    Growl.Error("资源中不存在topic.csv文件");
                    filesExist = false;
                }
                if (filesExist)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.Load(absFcicdPath);
                        // Loading the document here means malformed XML ends in the catch below. A
                        // /root element with object children hands the whole load to
                        // StaticLoadDdsTopicHelper. Otherwise the messages are built here from
                        // ReadXmlHelper, the topic CSV and the copy-info file.
                        XmlNodeList nodeList = xmlDoc.SelectSingleNode("/root")?.SelectNodes("object");
                        if (nodeList != null)
                        {
                            LoadDdsTopicMessages = StaticLoadDdsTopicHelper.LoadFcIcd(absFcicdPath, absTopicPath);
                        }
                        else
                        {
                            // This branch appends, so the previous result is emptied first. The
                            // other branch replaces the list instead.
                            LoadDdsTopicMessages.Clear();
                            List<MsgDataInfo> msgDataInfos = ReadXmlHelper.LoadIcdFromXml(absFcicdPath, "");
                            TopicCsvFileInfo topicCsvFileInfo = ReadXlsHelper.LoadTopicInfo(absTopicPath);
                            var topicCopyDic = ReadXlsHelper.LoadTopicCopyInfo(absCopyPath);
                            foreach (var msgDataInfo in msgDataInfos)
                            {
                                // Adds the device number when the part before the first underscore
                                // is a known device name, e.g. Name "ABC_X" with ABC mapped to 12
                                // becomes "12-ABC_X". The later lookups in the copy and block-code
                                // dictionaries use this prefixed name.
                                var nameParts = msgDataInfo.Name.Split('_');
                                if (nameParts.Count() > 0)
                                {
                                    if (topicCsvFileInfo.DeviceName2DeviceNumberDic.ContainsKey(nameParts[0]))
                                    {
                                        msgDataInfo.Name = topicCsvFileInfo.DeviceName2DeviceNumberDic[nameParts[0]] + "-" + msgDataInfo.Name;
                                    }
                                }
                                // A copy entry turns the message's signals into one Array signal
                                // named Mark that holds CircleCount Container signals. For
                                // example, CircleCount 3 gives the containers Mark_0, Mark_1 and
                                // Mark_2, each holding its own copy of the original signals.
                                if (topicCopyDic.TryGetValue(msgDataInfo.Name, out List<TopicCopyInfo> copyInfos))
                                {
                                    foreach (var copyInfo in copyInfos)
                                    {
                                        SignalInMsg circleMsg = new SignalInMsg();
                                        circleMsg.EncodingMode = EncodingMode.Array;
                                        circleMsg.ArrayLength = copyInfo.CircleCount;
                                        circleMsg.Name = msgDataInfo.Mark;
                                        for (int i = 0; i < copyInfo.CircleCount; i++)
                                        {
                                            SignalInMsg containerSignal = new SignalInMsg();
                                            containerSignal.EncodingMode = EncodingMode.Container;
                                            containerSignal.Name = msgDataInfo.Mark + '_' + i;
                                            // The JSON round trip makes a deep copy, so each
                                            // container gets separate signal objects. Each
                                            // top-level copy then gets a fresh 32-character Guid
                                            // with the hyphens removed, so no two containers share
                                            // a Guid at that level. Nested signals keep their
                                            // copied Guids.
                                            var copiedSignals = JsonConvert.DeserializeObject<List<SignalInMsg>>(JsonConvert.SerializeObject(msgDataInfo.SignalInMsgs));
                                            foreach (SignalInMsg copiedSignal in copiedSignals)
                                            {
                                                copiedSignal.Guid = System.Guid.NewGuid().ToString().Replace("-", "");
                                            }
                                            containerSignal.SignalInMsgs.AddRange(copiedSignals);
                                            circleMsg.SignalInMsgs.Add(containerSignal);
                                        }
                                        // Runs before the Clear below, while the original signals
                                        // are still in place. For example, 16 bits with
                                        // CircleCount 3 gives 48.
                                        circleMsg.BitLength = msgDataInfo.GetBitLength() * copyInfo.CircleCount;
                                        msgDataInfo.SignalInMsgs.Clear();
                                        msgDataInfo.SignalInMsgs.Add(circleMsg);
                                    }
                                }
                                DdsTopicMessage ddsTopicMessage = new DdsTopicMessage();
                                ddsTopicMessage.MsgDataInfo = msgDataInfo;
                                ddsTopicMessage.TopicName = msgDataInfo.Name;
                                // BlockCode is set only when topic.csv maps the name, which may
                                // carry the device prefix. Otherwise it keeps the DdsTopicMessage
                                // default.
                                if (topicCsvFileInfo.topicName2messageNumberDic.ContainsKey(msgDataInfo.Name))
                                {
                                    ddsTopicMessage.BlockCode = topicCsvFileInfo.topicName2messageNumberDic[msgDataInfo.Name];
                                }
                                LoadDdsTopicMessages.Add(ddsTopicMessage);

                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        // Any failure from XML parsing or the helpers is reported and ends the
                        // load early, so the success message is not shown. In the second branch,
                        // LoadDdsTopicMessages may then hold the messages added before the
                        // failure.
                        Growl.Error("读取资源文件失败：" + ex.Message);
                        return;
                    }
                    Growl.Success("读取资源文件成功");
                }
            }
        }

        /// <summary>
        /// Returns the named setting. Any other name, including SelectedCopyPath and InputMode,
        /// returns null.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            switch (AttributeName)
            {
                case "GarnonexIP": return GarnonexIP;
                case "ConvertCurrentType": return ConvertCurrentType;
                case "SelectedFcicdPath": return SelectedFcicdPath;
                case "SelectedTopicPath": return SelectedTopicPath;
                case "LoadDdsTopicMessages": return LoadDdsTopicMessages;
                default: return null;
            }
        }

        DelegateCommand<Window> _OkCommand;
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]//不允许Json转换，因为不需要
        public DelegateCommand<Window> OkCommand
        {
            get
            {
                // Created once and cached. OK reloads the files from the current paths and raises
                // the base refresh, then closes the window only when it is a SettingView.
                return _OkCommand ?? (_OkCommand = new DelegateCommand<Window>((wins) =>
                {
                    LoadFile();
                    base.RefreshNotification();
                    if (wins is SettingView)
                    {
                        wins.Close();
                    }
                }));
            }
        }

        DelegateCommand<Window> _CancelCommand;
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]//不允许Json转换，因为不需要
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                // Closes a SettingView without calling LoadFile.
                return _CancelCommand ?? (_CancelCommand = new DelegateCommand<Window>((wins) =>
                {
                    if (wins is SettingView)
                    {
                        wins.Close();
                    }
                }));
            }
        }
        /// <summary>
        /// The base export fills the common fields of a GarnonexControllerModel. The two parameter
        /// strings are added on top, as GetVariables last set them.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            GarnonexControllerModel controllerModel = new GarnonexControllerModel();
            base.ExportProperties(controllerModel);
            controllerModel.recvParameter = this.recvParameter;
            controllerModel.sendParameter = this.sendParameter;
            return controllerModel;
        }

        #region 资源引用
        /// <summary>
        /// Carries the controller's code-generation resources: the two library imports, their
        /// Python dependencies and, depending on the config file, the DDS controller variable.
        /// ImportCodeSnippet is not assigned in this file, so GetImportCodeSnippet returns the
        /// property's default unless another caller sets it.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, IGetImportCodeSnippet, IGetLibResourceModel, IControllerComponent, IGetInternalVariable
        {
            /// <summary>
            /// Reads DdsConvertGarnonexConfig.txt relative to the current directory. It takes the
            /// fourth line, splits it on '=' and parses the second piece after trimming spaces, so
            /// a fourth line "x = 2" gives 2. A missing file, fewer than four lines, no '=' or a
            /// non-number all give 0.
            /// </summary>
            public int ReadConvertConfig()
            {
                int ConvertCurrentType = 0;
                try
                {
                    var lines = File.ReadAllLines("DdsConvertGarnonexConfig.txt");
                    var TempCurrentStr = lines[3].ToString().Split(new char[] { '=' })[1];
                    ConvertCurrentType = int.Parse(TempCurrentStr.Trim(' '));
                }
                catch (Exception)
                {

                }
                return ConvertCurrentType;
            }
            public string ImportCodeSnippet { get; set; }
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return ImportCodeSnippet;
            }
            public List<IHandleExecuteComponent> GetHandles()
            {
                return new List<IHandleExecuteComponent>();
            }
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            public List<VariableInfoModel> InternalVariables { get; set; } = new List<VariableInfoModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
        }
        /// <summary>
        /// DataModel must be a Dictionary&lt;string, object&gt;. Each key is set as a property on a
        /// fresh model, and the two parameter strings are then read explicitly.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var controllerModel = new GarnonexControllerModel();
            foreach (var key in ((Dictionary<string, object>)DataModel).Keys)
            {
                ObjHelper.SetProperty(controllerModel, key, ((Dictionary<string, object>)DataModel)[key]);
            }
            controllerModel.recvParameter = ObjHelper.GetProperty<string>(DataModel, nameof(controllerModel.recvParameter));
            controllerModel.sendParameter = ObjHelper.GetProperty<string>(DataModel, nameof(controllerModel.sendParameter));
            #region 添加资源
            List<ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();
            //添加库引用

            LibResourceModel ddsControllerLib = new LibResourceModel(
                LibTypeEnum.AssemblyLib
                , "DDSController"
                , ImportTypeEnum.ImportAs
                , this.AssemblyName
                , "WINDHOVER_DdsController");
            // Both libraries come from this component's assembly with ImportAs. The variable value
            // below calls through the name given as the last argument of the first one.
            LibResourceModel garnonexControllerLib = new LibResourceModel(
                            LibTypeEnum.AssemblyLib
                            , "GarnonexControlCommand"
                            , ImportTypeEnum.ImportAs
                            , this.AssemblyName
                            , "WINDHOVER_GarnonexController");

            ResourceService codeResourceService = new ResourceService();
            codeResourceService.LibResourceModels.Add(ddsControllerLib);
            codeResourceService.LibResourceModels.Add(garnonexControllerLib);


            codeResourceService.DependentLibs.Add(new PythonLibResource(ddsControllerLib));
            codeResourceService.DependentLibs.Add(new PythonLibResource(garnonexControllerLib));

            //Convert的变量通过控制器输出
            if (codeResourceService.ReadConvertConfig() == (int)ConvertCurrent.Garnonex)
            {
                var internalVariables = codeResourceService.InternalVariables;
                // Added only when the config number equals ConvertCurrent.Garnonex, and it carries
                // this controller's Guid. Its value is a constructor call built from the two
                // lists, e.g. recvParameter "['A']" and sendParameter "[]" give
                // WINDHOVER_DdsController.DDSController(['A'],[]).
                var ddsControllerVariable = new VariableInfoModel
                {
                    Guid = controllerModel.Guid,
                    VariableType = VariableType.Object,
                    VariableName = "Dds控制器",
                    VariableValue = "WINDHOVER_DdsController.DDSController(" + controllerModel.recvParameter + "," + controllerModel.sendParameter + ")"

                };
                internalVariables.Add(ddsControllerVariable);
            }


            codeResourceServices.Add(codeResourceService);
            #endregion
            return codeResourceServices;
        }

        /// <summary>
        /// Adds nothing to the base variables. With isBuiltIncomponent true it rebuilds the two
        /// parameter strings from the linked start items as a side effect; with false they are left
        /// untouched.
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<VariableInfoModel> varModels = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                List<string> sendTopics = new List<string>();
                List<string> recvTopics = new List<string>();

                if (LogicDesign != null)
                {
                    //Garnonex的输入输出服务
                    var childItems = this.LogicDesign.TotalInvItems.Where(w => w.RelevanceControllerGuid == Guid);
                    if (childItems != null)
                    {
                        foreach (var item in childItems)
                        {
                            if (item.Type == "GarnoNexStart")
                            {
                                // Wraps every topic picked in each GarnoNexStart item in single
                                // quotes, so the joined text is a Python list of strings.
                                // Duplicates across items are kept.
                                var topicNames = item.GetAttribute("SeleteTopicNameList") as List<string>;
                                foreach (var topicName in topicNames)
                                {
                                    //str添加引号
                                    recvTopics.Add("'" + topicName + "'");
                                }
                            }
                        }
                    }
                }

                #region 导入规格书
                // Nothing is added to sendTopics, so sendParameter always becomes "[]". Topics A
                // and B give recvParameter "['A','B']", and no linked items give "[]".
                sendParameter = "[" + string.Join(",", sendTopics) + "]";
                recvParameter = "[" + string.Join(",", recvTopics) + "]";
                #endregion
            }
            return varModels;
        }

        /// <summary>
        /// Resets ErrorText and checks the same two paths as LoadFile. The topic check runs second,
        /// so when both paths are missing its message is the one passed to the base check.
        /// </summary>
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";

            if (string.IsNullOrEmpty(SelectedFcicdPath))
            {
                this.ErrorText = "未选择Fcicd.xml文件";
            }
            if (string.IsNullOrEmpty(SelectedTopicPath))
            {
                this.ErrorText = "未选择topic.csv文件";
            }

            return base.CheckError(this.ErrorText);

        }
        #endregion
    }
}
