/*
 * Defines a designer component that adds one structure definition with four members and two
 * internal variables (an array of that structure and a boolean), and turns its saved settings into
 * a Python code block. At design time it collects the existing editor variable names so its own
 * variable names can be suffixed to stay unique. It lazily picks default source and result
 * variables from GetVariables, and ExportProperties carries their guids plus a controller flag.
 * The nested ResourceService rebuilds a model from that export. It then emits code that fills the
 * array and sets the boolean to whether every topic has data, choosing between two data sources by
 * a value read from a text file.
 */
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.Attributes;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.DranoLix.Models.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;

namespace SelviRa.DranoLix.ViewModels
{
    internal partial class GarnoNexGetData : InvokableBase
    {
        /// <summary>
        /// Pack URI of the resource dictionary that holds both control templates used by the
        /// constructor.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.DranoLix;component/Resource/Styles/DranoLixStyles.xaml";

        private static ResourceDictionary templateDic;

        /// <summary>
        /// Loads the dictionary a single time for the type; every instance then reads its templates
        /// from this shared copy.
        /// </summary>
        static GarnoNexGetData()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        public Model.Enums.VariableType DefaultTargetVariable;

        private VariableInfoModel _selectedVariableItem;

        /// <summary>
        /// Lazily defaults to the first entry of GetVariables on first read, so any access,
        /// including from GetVariableChangeList or ExportProperties, builds the variable list; if
        /// the base list adds nothing, that first entry is the internal array variable.
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel SelectedVariableItem
        {
            get
            {
                if (_selectedVariableItem == null)
                {
                    _selectedVariableItem = GetVariables().First();
                }
                return _selectedVariableItem;
            }
            set
            {
                SetProperty(ref _selectedVariableItem, value);

            }
        }
        VariableInfoModel _ResultVariableItem;
        /// <summary>
        /// Defaults to index 1 of GetVariables; when the base list adds nothing that is the
        /// internal boolean, otherwise it is whatever sits second, and a list shorter than two
        /// entries throws.
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel ResultVariableItem
        {
            get
            {
                if (_ResultVariableItem == null)
                {
                    _ResultVariableItem = GetVariables()[1];
                }
                return _ResultVariableItem;
            }
            set
            {
                SetProperty(ref _ResultVariableItem, value);

            }
        }

        public string SeleteVaribleGuid = "";//目标变量的Guid
        /// <summary>
        /// Excluded from JSON; it is rebuilt from the editor's variables whenever an instance is
        /// constructed and is read only by GetVarNewName to detect name clashes.
        /// </summary>
        [JsonIgnore]
        public List<string> varNames = new List<string>();

        //历史变量
        public string varHistoryVarName = "";
        /// <summary>
        /// Together with varHistoryVarName, caches the name first chosen by GetVarNewName, so later
        /// GetVariables calls reuse it instead of picking a new suffix.
        /// </summary>
        public string MatchResultHistoryVarName = "";//结果变量


        public GarnoNexGetData()
        {
            // The as casts leave a template null if its key is missing rather than throwing.
            ViewTemplate = templateDic["GarnoNexGetDataViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["GarnoNexGetDataSettingTemplate"] as ControlTemplate;

            ComponentStyle = Core.Helpers.ComponentViewStyle.Content;
            IsResize = false;
            //添加变量
            GetVariablesName();//每次创建先获取变量列表
        }

        /// <summary>
        /// Clears before refilling so repeated calls do not accumulate duplicates; it must run
        /// before GetVarNewName so suffixing sees the current editor names.
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            //获取变量名称
            foreach (var item in EditorStudioViewModel.Instance.GetVariables())
            {
                varNames.Add(item.VariableName);
            }
        }

        //自定义变量
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Asks only for component-built structures; structures[0] below is taken as this
            // component's structure definition, which holds when the base call contributes no
            // entries.
            var structures = GetStructures(false, true);
            var varibles = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent == true)
            {
                // Array of the structure defined in GetStructures; its name avoids clashes with
                // editor variables and stays fixed once cached in varHistoryVarName, and the
                // indexes 1 and 2 given to NewInterneVariableGuid tell the two internal variables
                // apart.
                varibles.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("采集的FC数据列表", ref varHistoryVarName),
                    VariableValue = "",
                    VariableType = Model.Enums.VariableType.Array,
                    ObjectDefineGuid = structures[0].Guid,
                    ArrayItemType = Model.Enums.VariableType.Object,
                    Region = Region,
                    VariableSource = Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName
                });
                // Boolean that the generated code leaves True only if every topic has at least one
                // matching data item.
                varibles.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("采集的FC数据有无主题结果", ref MatchResultHistoryVarName),
                    VariableValue = "",
                    VariableType = Model.Enums.VariableType.Bool,
                    Region = Region,
                    VariableSource = Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = "采集的FC数据有无主题结果"
                });
            }
            return varibles;
        }

        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                // Each call builds a fresh definition with a string, an int, a string and a byte
                // array member, and the member guids come from IdHelper.NewGuid on every call.
                var FCDataDefine = new StructureInfoModel();
                FCDataDefine.Guid = NewInterneStructureGuid(1);
                FCDataDefine.StructureName = "FC数据结构";
                FCDataDefine.Region = Region;
                FCDataDefine.VariableSource = Model.Enums.VariableSourceEnum.InnerVariable;
                FCDataDefine.FatherId = FatherId;
                FCDataDefine.Description = DisplayName;
                FCDataDefine.MemberDefines = new List<VariableInfoModel>();
                FCDataDefine.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "主题名",
                    VariableType = Model.Enums.VariableType.String,
                    Region = Region,
                    VariableSource = Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                });
                FCDataDefine.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间戳",
                    VariableType = Model.Enums.VariableType.Int,
                    Region = Region,
                    VariableSource = Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                });
                FCDataDefine.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "时间",
                    VariableType = Model.Enums.VariableType.String,
                    Region = Region,
                    VariableSource = Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                });
                FCDataDefine.MemberDefines.Add(new VariableInfoModel
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "数据",
                    VariableType = Model.Enums.VariableType.Bytes,
                    Region = Region,
                    VariableSource = Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                });
                structures.Add(FCDataDefine);
            }
            return structures;
        }
        /// <summary>
        /// Returns the cached name when HistoryVarName is already set; otherwise picks name, or
        /// name_1, name_2 and so on until no entry in varNames matches, and caches it through the
        /// ref. Example: with "A" and "A_1" taken, the loop tries "A_1", then "A_2", and returns
        /// "A_2".
        /// </summary>
        public string GetVarNewName(string name,ref string HistoryVarName)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int j = 0;
                if (varNames.Contains(name) == false) { name = name ?? ""; }
                else
                {
                    string baseName = name;
                    while (varNames.Contains(name))
                    {
                        j = j + 1;
                        name = String.Format("{0}_{1}", baseName, j);
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }
        //修改变量后更新运算符的变量数据
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            // Reading SelectedVariableItem here may trigger its lazy default, so a source variable
            // guid is reported even if none was chosen.
            var keys = base.GetVariableChangeList(Keys);
            if (!string.IsNullOrEmpty(SelectedVariableItem?.Guid))
            {
                keys.Add(SelectedVariableItem?.Guid);
            }
            return keys;
        }
        //输出参数
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // Creates the component-specific model and lets the base fill the shared fields before
            // the guids below are set.
            var newDataModel = new GarnoNexGetDataModel();
            base.ExportProperties(newDataModel);

            newDataModel.SourceMessageListVariableGuid = SelectedVariableItem?.Guid;
            newDataModel.ResultGuid = ResultVariableItem?.Guid;
            newDataModel.fatherGuid = RelevanceControllerGuid;
            // Finds the linked controller among all items by RelevanceControllerGuid and reads its
            // ConvertCurrentType attribute; with no match the value falls back to 0.
            newDataModel.ConvertCurrentType = (int)(LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault()?.GetAttribute("ConvertCurrentType") ?? 0);
            return newDataModel;
        }


        //代码生成
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Returns a single service wrapping the exported model.
            var services = new List<ICodeResourceService>();
            // 服务
            var service = new ResourceService(DataModel);
            services.Add(service);
            return services;
        }
        //代码生成
        public partial class ResourceService : IPyCodeResourceService
        {

            private GarnoNexGetDataModel dataModel;

            /// <summary>
            /// Reads the three guids by property name through ObjHelper, so the passed ElementModel
            /// need not be statically typed as GarnoNexGetDataModel; ConvertCurrentType is not
            /// copied, and GetLogicCodeSnippet takes that choice from ReadConvertConfig instead.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new GarnoNexGetDataModel();
                dataModel.Guid = DataModel.Guid;
                dataModel.Name = DataModel.Name;
                dataModel.SourceMessageListVariableGuid = ObjHelper.GetProperty<string>(DataModel, "SourceMessageListVariableGuid");
                dataModel.ResultGuid = ObjHelper.GetProperty<string>(DataModel, "ResultGuid");
                dataModel.fatherGuid = ObjHelper.GetProperty<string>(DataModel, "fatherGuid");
            }

            /// <summary>
            /// 读取配置文件
            /// </summary>
            /// <returns>参数：Convert,int值</returns>
            public int ReadConvertConfig()
            {
                // Reads the fourth line of the file, resolved against the current working
                // directory, takes the part after the first equals sign, trims spaces and parses
                // it; for example "Convert = 2" gives 2. A missing file, fewer than four lines, no
                // equals sign or a non-number all land in the catch and yield 0.
                int ConvertValue = 0;
                try
                {
                    ConvertValue = Int32.Parse(File.ReadAllLines("DdsConvertGarnonexConfig.txt")[3].ToString().Split('=')[1].Trim(' '));
                }
                catch (Exception) { }
                return ConvertValue;
            }


            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service, only the guid and name are returned and no
                // code body is generated.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name);
                }
                // The snippet is built unindented and indented by the service before wrapping.
                var CodeSnippet = varManageService.Indent(GetLogicCodeSnippet(varManageService));
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, CodeSnippet);
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // Indentation unit for the nested Python blocks below.
                string tabsig = CodeSnippetSpaceStringHelper.tabSig;
                string CodeResult = "";
                string source = varManageService.GetVarName(dataModel.SourceMessageListVariableGuid);//garnonexReadMessageList
                string result = varManageService.GetVarName(dataModel.ResultGuid);

                // Convert or Both selects the path through the global controller object; every
                // other value reads from the parent controller variable named by fatherGuid.
                int convertValue = ReadConvertConfig();
                if (convertValue == (int)ConvertCurrent.Convert || convertValue == (int)ConvertCurrent.Both)
                {
                    // Emitted Python resets the source list, fills it from the controller's
                    // analysis result and starts the result at True. For each configured topic key
                    // it scans the list for an item whose s_0001 equals the key, and the flag
                    // turns True on a match. A topic with no match sets the result to False and
                    // prints a message with a Python 2 style print and gbk encoding.
                    CodeResult = source + $"=[]\r\n" + source + $"=WINDHOVER_GarnonexController.GetAnalysisRst('Interval')\r\n" + result + "=True\r\nfor key,value in  WINDHOVER_GarnonexController.config.items():\r\n"
                                + @tabsig + "isTopicDataNull = False\r\n" + @tabsig + "for dataitem in " + source + ":\r\n" + @tabsig + @tabsig + "if(dataitem.s_0001 == key):\r\n" + @tabsig + @tabsig + @tabsig
                                + "isTopicDataNull = True\r\n" + @tabsig + @tabsig + @tabsig + "break\r\n" + @tabsig + "if(isTopicDataNull is False):\r\n" + @tabsig + @tabsig + result + "=False\r\n" + @tabsig + @tabsig
                                + "print (\"主题\"+key +\" \"+ value + \"的数据长度为0\").decode('utf-8').encode('gbk')\r\n";
                }
                else
                {
                    // Same check as above, but the data comes from ReadAllTopicsData on the parent
                    // controller variable and the topic keys from its TopicsBlockCodeDic.
                    var fatherPy = varManageService.GetVarName(dataModel.fatherGuid);
                    CodeResult = source + $"=[]\r\n" + source + $"="+ fatherPy + ".ReadAllTopicsData()\r\n" + result + "=True\r\nfor key,value in  " + fatherPy + ".TopicsBlockCodeDic.items():\r\n"
                                + @tabsig + "isTopicDataNull = False\r\n" + @tabsig + "for dataitem in " + source + ":\r\n" + @tabsig + @tabsig + "if(dataitem.s_0001 == key):\r\n" + @tabsig + @tabsig + @tabsig
                                + "isTopicDataNull = True\r\n" + @tabsig + @tabsig + @tabsig + "break\r\n" + @tabsig + "if(isTopicDataNull is False):\r\n" + @tabsig + @tabsig + result + "=False\r\n" + @tabsig + @tabsig
                                + "print (\"主题 \"+key +\" \"+ value+ \"的数据长度为0\").decode('utf-8').encode('gbk')";
                }

                return CodeResult;
            }
        }
    }
}
