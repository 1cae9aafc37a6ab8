/*
 * Defines a workflow component that compares an input message against a list of received messages
 * and produces Python code that sets a Boolean comparison result. On construction the view model
 * reads ICD message definitions and topic/signal tables from fixed files in the working directory,
 * then renames and restructures the messages. It records in TopicDic which message Guids the topic
 * rows refer to, and GetStructures, ExportProperties and the nested ResourceService all depend on
 * that dictionary. ExportProperties packs the settings and the loaded data into a
 * CompareDataModel. ResourceService rebuilds that model to emit import code and logic code, where
 * nine TmpResult flags must all hold for the result variable to become True.
 */
using SelviRa.CodeGenerator.Core;
using SelviRa.Core.Helpers;
using SelviRa.SelveZa.Helper;
using SelviRa.SelveZa.Models.ExportModel;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using SelviRa.Model.Attributes;

namespace SelviRa.SelveZa.ViewModels
{
    class CompareData : InvokableBase
    {
        /// <summary>
        /// The templates come from the static templateDic, which the static constructor fills
        /// before this runs. The file block runs only when all three files exist; otherwise
        /// msgDataInfos and TopicDic stay empty and topicDatas stays null.
        /// </summary>
        public CompareData()
        {
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["CompareDataSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.SquareSmallStyle;
            IsResize = false;
            // Fills varNames first, so GetVarNewName (reached later through GetVariables) can
            // avoid names already in use in the editor.
            GetVariablesName();


            if (File.Exists(".\\fcicd.xml") && File.Exists(".\\topic.csv") && File.Exists(".\\Topic_Signal.csv"))
            {
                msgDataInfos = ReadXmlHelper.LoadIcdFromXml(".\\fcicd.xml", "");
                TopicCsvFileInfo topicCsvFileInfo = ReadXlsHelper.LoadTopicInfo(".\\topic.csv");
                foreach (var msgDataInfo in msgDataInfos)
                {
                    // The first underscore-separated part is looked up as a device name. For
                    // example, a message "Radar_Track" whose "Radar" maps to "12" is renamed
                    // "12-Radar_Track".
                    var nameParts = msgDataInfo.Name.Split("_".ToCharArray());
                    if (nameParts.Count() > 0)
                    {
                        if (topicCsvFileInfo.DeviceName2DeviceNumberDic.ContainsKey(nameParts[0]))
                        {
                            msgDataInfo.Name = topicCsvFileInfo.DeviceName2DeviceNumberDic[nameParts[0]]+"-"+ msgDataInfo.Name;
                        }
                    }
                }
                // Topic rows are loaded after the renaming, so their TopicName must match the
                // prefixed message name.
                topicDatas = ReadXlsHelper.LoadTopic_SignalInfo(".\\Topic_Signal.csv");
                // GenArray changes each message's signals but not the message Guid, so the Guid
                // matching below is unaffected by it.
                GenArray();
                TopicDic.Clear();
                foreach (var item in topicDatas)
                {
                    // Each topic row gets the Guid of the first message with the same name, and
                    // rows without a match are left as loaded. TopicDic maps each referenced Guid
                    // to itself and serves only as a set of Guids.
                    if (msgDataInfos.Where(x => x.Name == item.TopicName).FirstOrDefault()!=null)
                    {
                        item.TopicGuid = msgDataInfos.Where(x => x.Name == item.TopicName).FirstOrDefault().Guid;
                        if (!TopicDic.ContainsKey(item.TopicGuid))
                        {
                            TopicDic[item.TopicGuid] = item.TopicGuid;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the signal list of every message named in copy.csv with one array signal
        /// holding CircleCount container elements, and each element is a copy of the original
        /// signals.
        /// </summary>
        public void GenArray()
        {
            try
            {
                Dictionary<string, List<TopicCopyInfo>> topicCopyDic = ReadXlsHelper.LoadTopicCopyInfo(".\\copy.csv");
                foreach (var msg in msgDataInfos)
                {
                    List<TopicCopyInfo> copyInfos;
                    topicCopyDic.TryGetValue(msg.Name, out copyInfos);
                    if (copyInfos != null)
                    {
                        foreach (var copy in copyInfos)
                        {
                            // Example: with CircleCount 3 and Mark "M", this builds array signal
                            // "M" with ArrayLength 3 and children "M_0", "M_1", "M_2".
                            SignalInMsg signalInMsg = new SignalInMsg();
                            signalInMsg.EncodingMode = EncodingMode.Array;
                            signalInMsg.ArrayLength = copy.CircleCount;
                            signalInMsg.Name = msg.Mark;
                            for (int i = 0; i < copy.CircleCount; i++)
                            {
                                SignalInMsg childSignalInMsg = new SignalInMsg();
                                childSignalInMsg.EncodingMode = EncodingMode.Container;
                                childSignalInMsg.Name = msg.Mark + "_" + i;
                                // The JSON round trip yields an independent deep copy of the
                                // current signals for each element, and the new dash-free Guids
                                // keep the copies distinct from each other.
                                List<SignalInMsg> copiedSignals = JsonConvert.DeserializeObject<List<SignalInMsg>>(JsonConvert.SerializeObject(msg.SignalInMsgs));
                                foreach (var copiedSignal in copiedSignals)
                                {
                                    copiedSignal.Guid = System.Guid.NewGuid().ToString().Replace("-", "");
                                }
                                childSignalInMsg.SignalInMsgs.AddRange(copiedSignals);
                                signalInMsg.SignalInMsgs.Add(childSignalInMsg);
                            }
                            // Computed before the signals are cleared, so GetBitLength sees the
                            // message as it was before the replacement; the length is that value
                            // times CircleCount.
                            signalInMsg.BitLength = msg.GetBitLength() * copy.CircleCount;
                            // The message ends with a single array signal. A further copy entry
                            // for the same message would wrap that array again.
                            msg.SignalInMsgs.Clear();
                            msg.SignalInMsgs.Add(signalInMsg);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the method. Messages already restructured stay changed, and
                // the constructor continues with TopicDic.
                return;
            }
        }
        /// <summary>
        /// Takes a snapshot of the names of all variables the editor currently returns;
        /// GetVarNewName uses it to avoid name collisions.
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            List<VariableInfoModel> variableInfoModels = EditorStudioViewModel.Instance.GetVariables();
            foreach (var item in variableInfoModels)
            {
                varNames.Add(item.VariableName);
            }
        }
        private const string TemplateUri = @"pack://application:,,,/SelviRa.SelveZa;component/Resource/Styles/SelveZaStyles.xaml";
        private static ResourceDictionary templateDic;
        /// <summary>
        /// Runs once per type before the first instance is built, so templateDic is ready when the
        /// instance constructor reads the two ControlTemplates.
        /// </summary>
        static CompareData()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        /// <summary>
        /// JsonIgnore keeps the loaded ICD and topic data out of the component's JSON. The
        /// constructor rebuilds them from the files, and ExportProperties passes them on.
        /// </summary>
        [JsonIgnore]
        public List<MsgDataInfo> msgDataInfos = new List<MsgDataInfo>();
        [JsonIgnore]
        public List<TopicData> topicDatas;
        [JsonIgnore]
        public Dictionary<string, string> TopicDic = new Dictionary<string, string>();
        [JsonIgnore]
        public List<string> varNames = new List<string>();
        public string HistoryVarName = "";
        /// <summary>
        /// Not ignored by JSON, so the result variable name chosen once by GetVarNewName is saved
        /// with the component and then reused.
        /// </summary>
        public string ResultHistoryVarName = "";

        private VariableInfoModel _InputVariableItem;
        private VariableInfoModel _ListVariableItem;
        private VariableInfoModel _ResultVariableItem;

        public VariableInfoModel InputVariableItem
        {
            get
            {
                return _InputVariableItem;
            }

            set
            {
                SetProperty(ref _InputVariableItem, value);
            }
        }
        public VariableInfoModel ListVariableItem
        {
            get
            {
                return _ListVariableItem;
            }

            set
            {
                SetProperty(ref _ListVariableItem, value);
            }
        }
        /// <summary>
        /// The getter falls back to the first variable GetVariables returns. With default arguments
        /// that list includes the built-in result variable, so First does not throw.
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel ResultVariableItem
        {
            get
            {
                if (_ResultVariableItem == null)
                {
                    _ResultVariableItem = GetVariables().First();
                }
                return _ResultVariableItem;
            }

            set
            {
                SetProperty(ref _ResultVariableItem, value);
            }
        }

        /// <summary>
        /// Once HistoryVarName is set, the stored name is returned and name is ignored. This keeps
        /// the generated name stable across calls, even after that name itself appears in varNames.
        /// The ref parameter shadows the field of the same name.
        /// </summary>
        public string GetVarNewName(string name, ref string HistoryVarName)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int num = 0;
                if (!varNames.Contains(name))
                {
                    name = name ?? "";
                }
                else
                {
                    string oldName = name;
                    // Each suffix is built from oldName, so suffixes never stack. Example: if
                    // varNames holds "比对结果" and "比对结果_1", num goes to 1 and then 2, giving
                    // "比对结果_2".
                    while (varNames.Contains(name))
                    {
                        num++;
                        name = string.Format("{0}_{1}", oldName, num);
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }

        /// <summary>
        /// Appends one built-in Bool variable, the comparison result, after the base variables. Its
        /// Guid comes from NewInterneVariableGuid(2), and its name comes from GetVarNewName through
        /// ResultHistoryVarName.
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<VariableInfoModel> Variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                //内置
                Variables.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("比对结果", ref ResultHistoryVarName),
                    VariableValue = "",
                    VariableType = Model.Enums.VariableType.Bool,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName
                });
            }

            return Variables;
        }

        /// <summary>
        /// Adds structure definitions only for messages whose Guid is in TopicDic, meaning messages
        /// named by at least one Topic_Signal row.
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<StructureInfoModel> Structures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);

            if (isBuiltIncomponent)
            {
                foreach (MsgDataInfo msgDataInfo in msgDataInfos)
                {
                    if (TopicDic.ContainsKey(msgDataInfo.Guid))
                        Structures.AddRange(CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(msgDataInfo)));
                }
            }
            return Structures;
        }

        /// <summary>
        /// The dataModel argument is not used. A new CompareDataModel is filled by the base, then
        /// given the variable Guids (null when nothing is selected) and references to the same
        /// lists and dictionary this instance holds.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            CompareDataModel compareDataModel = new CompareDataModel();

            base.ExportProperties(compareDataModel);
            compareDataModel.InputVarGuid = InputVariableItem?.Guid;
            compareDataModel.ListVarGuid = ListVariableItem?.Guid;
            compareDataModel.ResultVarGuid = ResultVariableItem?.Guid;
            compareDataModel.topicDatas = topicDatas;
            compareDataModel.msgDataInfos = msgDataInfos;
            compareDataModel.TopicDic = TopicDic;
            return compareDataModel;
        }
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Returns a list with exactly one ResourceService, built from the exported element
            // model.
            List<ICodeResourceService> list = new List<ICodeResourceService>();

            ResourceService resourceService = new ResourceService(DataModel);

            list.Add(resourceService);

            return list;
        }

        /// <summary>
        /// Turns an exported element model into Python code. The import code is fixed in the
        /// constructor, and the logic code is rebuilt on each GetLogicCodeSnippet call.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            private CompareDataModel dataModel;
            private string tabSig = CodeSnippetSpaceStringHelper.tabSig;

            private string InputVar = "";
            private string ListVar = "";
            private string ResultVar = "";

            public ResourceService(ElementModel DataModel)
            {
                // Copies every key of the element model onto a new CompareDataModel through
                // ObjHelper.SetProperty, so the values written by ExportProperties come back as
                // properties.
                dataModel = new CompareDataModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
                // Registers the Python copy module, because the generated code calls
                // copy.deepcopy.
                LibResourceModel copyLib = new LibResourceModel(LibTypeEnum.ThirdLib, "copy", ImportTypeEnum.Import);
                LibResourceModels.Add(copyLib);
                DependentLibs.Add(new PythonLibResource(copyLib));
                // For each message referenced by a topic row, emits its class definition followed
                // by a module-level instance, using names derived from the message Guid.
                foreach (var msgDataInfo in dataModel.msgDataInfos)
                {
                    if (dataModel.TopicDic.ContainsKey(msgDataInfo.Guid))
                    {
                        ImportCodeSnippet += CodeGeneratorCoreHelper.GenMsgDataInfoDefineCode(msgDataInfo) + "\r\n";
                        ImportCodeSnippet += CodeGeneratorCoreHelper.GetIcdVarName(msgDataInfo.Guid) + " = " + CodeGeneratorCoreHelper.GetClassName(msgDataInfo.Guid) + "()" + "\r\n"; ;
                    }
                }
            }
            public string ImportCodeSnippet { get; set; }
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service, returns a block with null code. Otherwise the
                // logic snippet is indented one level.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                string LogicCodeSnippet = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, LogicCodeSnippet);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return ImportCodeSnippet;
            }

            public string GetResultStr()
            {
                // Builds "if(TmpResult0 == True and ... and TmpResult8 == True):" for the nine
                // flags of GetLogicCodeSnippet. TrimEnd removes the trailing run of the characters
                // a, n, d and space, which strips the final " and " and stops at the 'e' of True.
                string condition = "if(";
                for (int i = 0; i < 9; i++)
                {
                    condition += string.Format("TmpResult{0} == True and ", i);
                }
                condition = condition.TrimEnd("and ".ToCharArray());
                condition += "):";
                return condition;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // The three names are stored in fields first, because getValueStr and
                // getArrayValueStr read InputVar and ListVar from them.
                InputVar = varManageService.GetVarName(dataModel.InputVarGuid);
                ListVar = varManageService.GetVarName(dataModel.ListVarGuid);
                ResultVar = varManageService.GetVarName(dataModel.ResultVarGuid);
                string specialPointCode = "";
                string ResultStr = GetResultStr();
                string attackCode = "";
                string returnCommandCode = "";
                // Each call maps one input member (s_0002 to s_0010) to a signal of the teshudian
                // rows and writes TmpResult0 to TmpResult8 in order, matching GetResultStr.
                specialPointCode += getValueStr("teshudian", "信息类型", "s_0002", varManageService, 0);
                specialPointCode += getValueStr("teshudian", "接收平台站号", "s_0003", varManageService, 1);
                specialPointCode += getValueStr("teshudian", "到达时间", "s_0004", varManageService, 2);
                specialPointCode += getValueStr("teshudian", "报文流水号", "s_0005", varManageService, 3);
                specialPointCode += getValueStr("teshudian", "特殊点类型", "s_0006", varManageService, 4);
                specialPointCode += getValueStr("teshudian", "经度", "s_0007", varManageService, 5);
                specialPointCode += getValueStr("teshudian", "纬度", "s_0008", varManageService, 6);
                // Uses the same signal name as the TmpResult2 check, but sameIdx 1 selects the row
                // whose SameIdx is "1", which is the second occurrence.
                specialPointCode += getValueStr("teshudian", "到达时间", "s_0009", varManageService, 7, 1);
                specialPointCode += getValueStr("teshudian", "范围", "s_0010", varManageService, 8);
                // When the input's s_0001 is 'teshudian', the generated code sets the result
                // False, runs the nine checks, and sets it True only if all pass. For 'gongji' and
                // 'fanhang' the generated code sets the result False.
                return "if(" + InputVar + ".s_0001 == 'teshudian'):\r\n" + tabSig + ResultVar + "=False\r\n" + specialPointCode + "\r\n" + tabSig + ResultStr + "\r\n" + tabSig + tabSig + ResultVar + "=True" + "\r\n" + "if(" + InputVar + ".s_0001 == 'gongji'):" + "\r\n" + tabSig + ResultVar + "=False" + "\r\n" + tabSig + attackCode + "\r\n" + "if(" + InputVar + ".s_0001 == 'fanhang'):" + "\r\n" + tabSig + ResultVar + "=False" + "\r\n" + tabSig + returnCommandCode + "\r\n";

            }
            /// <summary>
            /// 获取成员结构体变量在ICD对象中的引用形式
            /// </summary>
            /// <param name="objectDefine">结构体对象</param>
            /// <param name="memberStr">内部变量名</param>
            /// <returns></returns>
            private string GetRealMemberStrInObjectDefine(StructureInfoModel objectDefine, string memberStr)
            {
                // Returns the generated member name at the position of the first member named
                // memberStr, or an empty string when no member matches.
                string returnStr = "";
                int idx = 0;
                foreach (var item in objectDefine.MemberDefines)
                {
                    if (item.VariableName == memberStr)
                    {
                        returnStr = CodeGeneratorCoreHelper.GetObjectMemberName(idx);
                        break;
                    }
                    idx++;
                }
                return returnStr;
            }
            /// <summary>
            /// 获取结构体变量中各元素的引用形式字典
            /// </summary>
            /// <param name="structureInfoModel"> 结构体变量 </param>
            /// <param name="memberNamePrefix"> 结构体变量在字典中的key前缀 </param>
            /// <param name="pyPrefixName"> 结构体变量在引用形式的前缀 </param>
            /// <param name="allStructureInfoModels"> 所有结构体列表 </param>
            /// <returns></returns>
            public static Dictionary<string, string> GetAllMemberStrFromStruct(StructureInfoModel structureInfoModel, string memberNamePrefix, string pyPrefixName, List<StructureInfoModel> allStructureInfoModels)
            {
                // Flattens a structure recursively. Keys are variable names joined with no
                // separator, and values are positional member names joined with dots. Example:
                // members A (an Object whose structure has x and y) and B give "Ax" to m0.m0, "Ay"
                // to m0.m1 and "B" to m1, where mN is GetObjectMemberName(N).
                Dictionary<string, string> returnDic = new Dictionary<string, string>();
                int memberIdx = 0;
                foreach (var item in structureInfoModel.MemberDefines)
                {
                    if (item.VariableType == Model.Enums.VariableType.Object)
                    {
                        Dictionary<string, string> childIcdMembers = new Dictionary<string, string>();
                        // The child structure is found by the member's Guid and must be present in
                        // allStructureInfoModels. Recursion extends both the key prefix and the
                        // dotted path.
                        StructureInfoModel childstructureInfoModel = allStructureInfoModels.Where(x => x.Guid == item.Guid).FirstOrDefault();
                        if (pyPrefixName == "")
                        {
                            childIcdMembers = GetAllMemberStrFromStruct(childstructureInfoModel, memberNamePrefix + item.VariableName, pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(memberIdx) + ".", allStructureInfoModels);
                        }
                        else
                        {
                            childIcdMembers = GetAllMemberStrFromStruct(childstructureInfoModel, memberNamePrefix + item.VariableName, pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(memberIdx) + ".", allStructureInfoModels);
                        }
                        // ToDictionary throws if a flattened key already exists, for example when
                        // two paths concatenate to the same name.
                        returnDic = returnDic.Concat(childIcdMembers).ToDictionary(k => k.Key, v => v.Value);
                    }
                    else
                    {
                        if (pyPrefixName == "")
                        {
                            returnDic[memberNamePrefix + item.VariableName] = pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(memberIdx);
                        }
                        else
                        {
                            returnDic[memberNamePrefix + item.VariableName] = pyPrefixName + CodeGeneratorCoreHelper.GetObjectMemberName(memberIdx);
                        }
                    }
                    memberIdx++;
                }
                return returnDic;
            }
            /// <summary>
            /// Builds the Python check that sets TmpResult{resultIdx}. It finds the topic row for
            /// the signal, resolves the signal's dotted path inside the topic's ICD object, and
            /// compares that field with an input member.
            /// </summary>
            public string getValueStr(string msgType, string signalName, string inputMember, ICodeManagementService varManageService, int resultIdx, int sameIdx = 0, int type = 0, int arrayIdx = 0)
            {
                string tabSig = CodeSnippetSpaceStringHelper.tabSig;
                // This default is returned when no row matches, so a missing row sets the flag
                // True and never fails the comparison.
                string CodeSnippet = $"{tabSig}TmpResult{resultIdx}= True" + "\r\n";
                string topicGuid = "";
                string topicName = "";
                string singnalInStruct = "";
                StructureInfoModel structureInfoModel = new StructureInfoModel();
                string pyGet = "";
                foreach (var item in dataModel.topicDatas)
                {
                    // Uses the first row with the given data type and signal name, a resolved
                    // TopicGuid and a matching SameIdx; every branch breaks out after it. First
                    // throws if no structure has the topic Guid.
                    if (item.DataType == msgType && item.SingnalName == signalName && item.TopicGuid != null && item.SameIdx == sameIdx.ToString())
                    {
                        topicGuid = item.TopicGuid;
                        topicName = item.TopicName;
                        singnalInStruct = item.SingnalInStruct;
                        structureInfoModel = varManageService.GetAllStructureInfoModels().Where(x => x.Guid == topicGuid).First();
                        // The type argument is overwritten from SingnalInStruct: no dot gives 0
                        // (direct member), a dot gives 1 (nested path), and a dot plus brackets
                        // gives 2 (array element).
                        if (singnalInStruct.Contains("."))
                        {
                            if (singnalInStruct.Contains("[") && singnalInStruct.Contains("]"))
                            {
                                type = 2;
                            }
                            else
                            {
                                type = 1;
                            }
                        }
                        else
                        {
                            type = 0;

                        }
                        if (type == 1)
                        {
                            // For a nested path, dots are removed so "Pos.Lon" becomes "PosLon",
                            // which is the key format GetAllMemberStrFromStruct builds with an
                            // empty prefix.
                            Dictionary<string, string> icdMemberStrs = GetAllMemberStrFromStruct(structureInfoModel, "", "", varManageService.GetAllStructureInfoModels());
                            singnalInStruct = singnalInStruct.Replace(".", "");
                            foreach (var memberKey in icdMemberStrs.Keys)
                            {
                                if (singnalInStruct == memberKey)
                                {
                                    pyGet = icdMemberStrs[memberKey];
                                }
                            }
                            break;
                        }
                        else if (type == 2)
                        {
                            foreach (var msgDataInfo in dataModel.msgDataInfos)
                            {
                                if (msgDataInfo.Guid == topicGuid)
                                {
                                    if (msgDataInfo.SignalInMsgs.Count <= 0)
                                    {
                                        break;
                                    }
                                    // For an array element, takes element arrayIdx of the single
                                    // array signal GenArray created and flattens that element's
                                    // structure with its name as prefix. "[N]." is rewritten to
                                    // "_" plus the index, so "Item[N].Lon" with arrayIdx 0 becomes
                                    // "Item_0Lon".
                                    string childGuid = msgDataInfo.SignalInMsgs[0].SignalInMsgs[arrayIdx].Guid;
                                    StructureInfoModel childstructureInfoModel = varManageService.GetAllStructureInfoModels().Where(x => x.Guid == childGuid).First();
                                    Dictionary<string, string> icdMemberStrs = GetAllMemberStrFromStruct(childstructureInfoModel, childstructureInfoModel.StructureName, "", varManageService.GetAllStructureInfoModels());
                                    singnalInStruct = singnalInStruct.Replace("[N].", string.Format("_{0}", arrayIdx));
                                    foreach (var memberKey in icdMemberStrs.Keys)
                                    {
                                        if (singnalInStruct == memberKey)
                                        {
                                            pyGet = string.Format("s_0001.s_0001[{0}].", arrayIdx) + icdMemberStrs[memberKey];
                                        }
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                        else
                        {
                            // For a direct member, the signal is resolved by its position in the
                            // topic's structure.
                            pyGet = GetRealMemberStrInObjectDefine(structureInfoModel, singnalInStruct);
                            break;
                        }
                    }
                }
                if (topicName == "")
                {
                    return CodeSnippet;
                }
                // The generated code sets the flag False, deep-copies the ICD instance, and scans
                // ListVar for the first item whose s_0001 equals the topic name. The item's s_0004
                // is zero-padded to len(tmpMsg) (5 bytes against 8 gets 3 appended, stored back on
                // the item) or cut to that length, then unpacked. The field then passes if it is
                // within 0.001 of the input. Because the break sits inside the name check, only
                // the first item with that topic name is tested.
                CodeSnippet = string.Format("\r\n{0}TmpResult{1} = False" + "\r\n" + "{2}tmpMsg=copy.deepcopy({3})" + "\r\n" + "{4}for item in {5}: " +
                    "\r\n" + "{6}{7}if(item.s_0001 == '{8}'):" + "\r\n" + "{9}{10}{11}Tmplen = len(tmpMsg) - len(item.s_0004)" +
                    "\r\n" + "{12}{13}{14}if(Tmplen > 0):" + "\r\n" + "{15}{16}{17}{18}for num in range(Tmplen):" +
                    "\r\n" + "{19}{20}{21}{22}{23}item.s_0004=item.s_0004+b'\\x00'" + "\r\n" + "{24}{25}{26}tmpMsg.unpack(item.s_0004[0:len(tmpMsg)])" +
                    "\r\n" + "{27}{28}{29}if(abs({30}.{31} - tmpMsg.{32})<0.001):" + "\r\n" + "{33}{34}{35}{36}TmpResult{37} = True" +
                    "\r\n" + "{38}{39}{40}break" + "\r\n", tabSig, resultIdx, tabSig, varManageService.GetIcdVarName(topicGuid), tabSig, ListVar, tabSig, tabSig, topicName, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, tabSig, InputVar, inputMember, pyGet, tabSig, tabSig, tabSig, tabSig, resultIdx, tabSig, tabSig, tabSig);
                return CodeSnippet;
            }

            /// <summary>
            /// Compares every element of an array signal. Rows match on data type and signal name
            /// only, ignoring SameIdx, and conditions are built only when the type argument is 2.
            /// </summary>
            public string getArrayValueStr(string msgType, string signalName, string inputMember, ICodeManagementService varManageService, int type = 0, int ObjectIdx = 0)
            {
                string tabSig = CodeSnippetSpaceStringHelper.tabSig;
                string CodeSnippet = "";
                string topicGuid = "";
                string topicName = "";
                string singnalInStruct = "";
                string condition = "";
                string inputMemberPrefix = inputMember;
                StructureInfoModel structureInfoModel = new StructureInfoModel();
                string pyGet = "";
                foreach (var item in dataModel.topicDatas)
                {
                    if (item.DataType == msgType && item.SingnalName == signalName && item.TopicGuid != null)
                    {
                        topicGuid = item.TopicGuid;
                        topicName = item.TopicName;
                        singnalInStruct = item.SingnalInStruct;
                        structureInfoModel = varManageService.GetAllStructureInfoModels().Where(x => x.Guid == topicGuid).First();
                        if (type == 2)
                        {
                            foreach (var msgDataInfo in dataModel.msgDataInfos)
                            {
                                if (msgDataInfo.Guid == topicGuid)
                                {
                                    if (msgDataInfo.SignalInMsgs.Count <= 0)
                                    {
                                        break;
                                    }
                                    // For element i, "[N]." in the signal path becomes "_i", and
                                    // the input member becomes the prefix plus "[i].s_000"
                                    // followed by ObjectIdx. For example, ObjectIdx 3 and i 2 give
                                    // "[2].s_0003".
                                    for (int i = 0; i < msgDataInfo.SignalInMsgs[0].SignalInMsgs.Count; ++i)
                                    {
                                        string childGuid = msgDataInfo.SignalInMsgs[0].SignalInMsgs[i].Guid;
                                        StructureInfoModel childstructureInfoModel = varManageService.GetAllStructureInfoModels().Where(x => x.Guid == childGuid).First();
                                        Dictionary<string, string> icdMemberStrs = GetAllMemberStrFromStruct(childstructureInfoModel, childstructureInfoModel.StructureName, "", varManageService.GetAllStructureInfoModels());
                                        string arraySignalInStruct = singnalInStruct.Replace("[N].", string.Format("_{0}", i));
                                        foreach (var memberKey in icdMemberStrs.Keys)
                                        {
                                            if (arraySignalInStruct == memberKey)
                                            {
                                                pyGet = string.Format("s_0001.s_0001[{0}].", i) + icdMemberStrs[memberKey];
                                                inputMember = inputMemberPrefix + string.Format("[{0}].s_000{1}", i, ObjectIdx);
                                                // Each condition sets TmpResult False when the
                                                // difference exceeds 0.001. The snippet itself never
                                                // assigns TmpResult beforehand.
                                                condition += "\r\n" + tabSig + tabSig + tabSig + "if(abs(" + InputVar + "." + inputMember + " - tmpMsg." + pyGet + ")>0.001):" + "\r\n" + tabSig + tabSig + tabSig + tabSig + "TmpResult =False";
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                        break;
                    }
                }
                if (topicName == "")
                {
                    return CodeSnippet;
                }
                // Does the same scan, padding and unpacking as getValueStr, then runs all element
                // conditions, then breaks after the first list item with the topic name.
                CodeSnippet = "\r\n" + tabSig + "tmpMsg=copy.deepcopy(" + varManageService.GetIcdVarName(topicGuid) + ")" + "\r\n" + tabSig + "for item in " + ListVar + ": " +
                    "\r\n" + tabSig + tabSig + "if(item.s_0001 == '" + topicName + "'):" + "\r\n" + tabSig + tabSig + tabSig + "Tmplen = len(tmpMsg) - len(item.s_0004)" +
                    "\r\n" + tabSig + tabSig + tabSig + "if(Tmplen > 0):" + "\r\n" + tabSig + tabSig + tabSig + tabSig + "for num in range(Tmplen):" +
                    "\r\n" + tabSig + tabSig + tabSig + tabSig + tabSig + "item.s_0004=item.s_0004+b'\\x00'" + "\r\n" + tabSig + tabSig + tabSig + "tmpMsg.unpack(item.s_0004[0:len(tmpMsg)])" +
                    condition + "\r\n" + tabSig + tabSig + tabSig + "break" + "\r\n";
                return CodeSnippet;
            }
        }
    }
}
