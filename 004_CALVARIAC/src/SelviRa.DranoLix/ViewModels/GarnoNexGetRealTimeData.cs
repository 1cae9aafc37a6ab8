/*
 * Defines a workflow component that exposes two built-in variables: an array of objects typed by
 * an internal structure (topic name, timestamp, time, data bytes), and a Bool result. It also
 * generates the Python code that fills them. ExportProperties writes the selected source variable
 * GUID, the result GUID and the controller GUID into an export model. ResourceService reads those
 * same property names back and emits a snippet that fetches the data and sets the result to False
 * when any configured topic has no matching item. Variable names are made unique once against the
 * editor's existing names and are then kept in the history fields.
 */
using SelviRa.Model.InnerModel.VariableModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Model.Attributes;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

using SelviRa.Toolkit.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Core.Helpers;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Interfaces;
using SelviRa.Model.ExportModel;
using System.IO;
using SelviRa.DranoLix.Models.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;

namespace SelviRa.DranoLix.ViewModels
{
    class GarnoNexGetRealTimeData : InvokableBase
    {
        /// <summary>
        /// 资源文件路径
        /// </summary>
        const string TemplateUri = "pack://application:,,,/SelviRa.DranoLix;component/Resource/Styles/DranoLixStyles.xaml";
        /// <summary>
        /// 资源字典
        /// </summary>
        static ResourceDictionary templateDic;

        /// <summary>
        /// Loads the style dictionary once for the type; each instance then picks its view and
        /// setting templates out of it by key.
        /// </summary>
        static GarnoNexGetRealTimeData()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        private VariableInfoModel _selectedVariableItem;
        /// <summary>
        ///  存储用户选择的变量（用户点击了对应的变量，在运行时只会出现出现这个变量的参数）
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel SelectedVariableItem
        {
            get
            {
                // Lazily defaults to the first variable of the full list, so the getter itself
                // calls GetVariables.
                if (this._selectedVariableItem == null)
                {
                    this._selectedVariableItem = this.GetVariables(true, true).First();
                }
                return this._selectedVariableItem;
            }
            set
            {
                this.SetProperty(ref this._selectedVariableItem, value);
            }
        }
        private VariableInfoModel _ResultVariableItem;
        /// <summary>
        ///  存储结果变量
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel ResultVariableItem
        {
            get
            {
                if (this._ResultVariableItem == null)
                {
                    // Defaults to the second entry of the list. If the base list is empty, this is
                    // the Bool result variable added in GetVariables.
                    this._ResultVariableItem = this.GetVariables(true, true)[1];
                }
                return this._ResultVariableItem;
            }
            set
            {
                this.SetProperty(ref this._ResultVariableItem, value);
            }
        }

        /// <summary>
        /// Filled from the editor's global variables and used only for name collision checks; it is
        /// rebuilt rather than serialized.
        /// </summary>
        [JsonIgnore]   //JSON 忽略序列化
        public List<string> varNames = new List<string>();
        /// <summary>
        /// These hold the names picked by GetVarNewName. As public fields they are serialized by
        /// Newtonsoft.Json by default, so a reloaded component keeps its names.
        /// </summary>
        public string varHistoryVarName = "";
        public string MatchResultHistoryVarName = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public GarnoNexGetRealTimeData()
        {
            ViewTemplate = templateDic["GarnoNexGetRealTimeDataViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["GarnoNexGetRealTimeDataSettingTemplate"] as ControlTemplate;
            ComponentStyle = SelviRa.Core.Helpers.ComponentViewStyle.Mini;
            IsResize = false;
            // Must run before GetVariables is first used, because GetVarNewName checks collisions
            // against varNames.
            GetVariablesName();
        }

        /// <summary>
        /// 获取全部变量名
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            foreach (var item in EditorStudioViewModel.Instance.GetVariables(true, true))
            {
                varNames.Add(item.VariableName);
            }
        }

        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // The first returned structure supplies the ObjectDefineGuid of the array variable
            // below.
            var structures = GetStructures(false, true); //为了获取变量id才调用这个方法
            var variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                // 内置变量
                ObservableCollection<StructureInfoModel> observableStructures = new ObservableCollection<StructureInfoModel> { };
                observableStructures.Add(structures[0]);
                // The GUID comes from internal index 1 and the name from GetVarNewName, which
                // caches it in varHistoryVarName.
                variables.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("采集的实时的FC数据结构", ref varHistoryVarName),
                    VariableValue = "",
                    VariableType = SelviRa.Model.Enums.VariableType.Array,
                    ObjectDefineGuid = structures[0].Guid,
                    ArrayItemType = SelviRa.Model.Enums.VariableType.Object,
                    Region = Region,
                    VariableSource = SelviRa.Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName
                });

                // Uses internal index 2 and its own history field, so the two variables are named
                // independently.
                variables.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("采集的实时FC数据有无主题结果", ref MatchResultHistoryVarName),
                    VariableValue = "",
                    VariableType = SelviRa.Model.Enums.VariableType.Bool,
                    Region = Region,
                    VariableSource = SelviRa.Model.Enums.VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = "采集的实时FC数据有无主题结果"
                });

            }
            return variables;
        }


        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            // The structure GUID comes from internal index 1. Each member gets a fresh GUID every
            // time this method is called.
            if (isBuiltIncomponent)
            {
                //状态结构
                var fcDataStructure = new StructureInfoModel();
                fcDataStructure.Guid = NewInterneStructureGuid(1);
                fcDataStructure.StructureName = "采集的实时的FC数据结构";
                fcDataStructure.Region = Region;
                fcDataStructure.VariableSource = SelviRa.Model.Enums.VariableSourceEnum.InnerVariable;
                fcDataStructure.FatherId = FatherId;
                fcDataStructure.Description = DisplayName;
                fcDataStructure.MemberDefines = new List<VariableInfoModel>();
                fcDataStructure.MemberDefines.Add(new VariableInfoModel { Guid = IdHelper.NewGuid(), VariableName = "主题名", VariableType = SelviRa.Model.Enums.VariableType.String, Region = Region, VariableSource = SelviRa.Model.Enums.VariableSourceEnum.InnerVariable, FatherId = FatherId });
                fcDataStructure.MemberDefines.Add(new VariableInfoModel { Guid = IdHelper.NewGuid(), VariableName = "时间戳", VariableType = SelviRa.Model.Enums.VariableType.Int, Region = Region, VariableSource = SelviRa.Model.Enums.VariableSourceEnum.InnerVariable, FatherId = FatherId });
                fcDataStructure.MemberDefines.Add(new VariableInfoModel { Guid = IdHelper.NewGuid(), VariableName = "时间", VariableType = SelviRa.Model.Enums.VariableType.String, Region = Region, VariableSource = SelviRa.Model.Enums.VariableSourceEnum.InnerVariable, FatherId = FatherId });
                fcDataStructure.MemberDefines.Add(new VariableInfoModel { Guid = IdHelper.NewGuid(), VariableName = "数据", VariableType = SelviRa.Model.Enums.VariableType.Bytes, Region = Region, VariableSource = SelviRa.Model.Enums.VariableSourceEnum.InnerVariable, FatherId = FatherId });
                structures.Add(fcDataStructure);
            }
            return structures;
        }

        public string GetVarNewName(string name, ref string HistoryVarName)
        {
            // The name is only computed while the history field is empty; after that the stored
            // name is returned even if varNames changes.
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                var i = 0;
                if (!varNames.Contains(name))
                {
                    name = "" + name;
                }
                else
                {
                    var baseName = name;
                    // Appends an increasing suffix until the name is free. For example, if "X" and
                    // "X_1" already exist, i reaches 2 and the result is "X_2".
                    while (varNames.Contains(name))
                    {
                        i++;
                        name = String.Format("{0}_{1}", baseName, i);
                    }
                }
                // Written back through ref, so the caller's field keeps the chosen name.
                HistoryVarName = name;
            }
            return HistoryVarName;
        }

        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var GuidChangeList = base.GetVariableChangeList(Keys);

            // Reading SelectedVariableItem here may trigger its lazy default. Only a non-empty
            // GUID is added.
            if (!string.IsNullOrEmpty(this.SelectedVariableItem?.Guid))
            {
                GuidChangeList.Add(this.SelectedVariableItem?.Guid);
            }
            return GuidChangeList;
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            GarnoNexGetRealTimeDataModel realTimeDataModel = new GarnoNexGetRealTimeDataModel();
            // The base fills the common fields first; the three properties below must use the
            // exact names that ResourceService reads back.
            base.ExportProperties(realTimeDataModel);
            realTimeDataModel.SourceMessageListVariableGuid = this.SelectedVariableItem?.Guid;
            realTimeDataModel.ResultGuid = this.ResultVariableItem?.Guid;
            // The controller GUID is later resolved to a variable name in one branch of the
            // generated code.
            realTimeDataModel.fatherGuid = this.RelevanceControllerGuid;
            return realTimeDataModel;
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();
            //创建代码资源服务
            var GarnonexsResourceService = new ResourceService(DataModel);
            //将服务添加进列表
            codeResourceServices.Add(GarnonexsResourceService);
            return codeResourceServices;
        }

        public class ResourceService : IPyCodeResourceService
        {
            /// <summary>
            /// A separate model rebuilt from the exported ElementModel by property name.
            /// </summary>
            private GarnoNexGetRealTimeDataModel dataModel;


            public List<LibResource> DependentLibs => new List<LibResource>();

            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            List<LibResource> IDependencies.DependentLibs => new List<LibResource>();

            public ResourceService(ElementModel DataModel)
            {
                this.dataModel = new GarnoNexGetRealTimeDataModel();
                this.dataModel.Guid = DataModel.Guid;
                this.dataModel.Name = DataModel.Name;
                this.dataModel.SourceMessageListVariableGuid = DataModel.GetProperty<string>("SourceMessageListVariableGuid");
                this.dataModel.ResultGuid = DataModel.GetProperty<string>("ResultGuid");
                this.dataModel.fatherGuid = DataModel.GetProperty<string>("fatherGuid");
            }

            /// <summary>
            ///读取转换配置
            /// </summary>
            public int ReadConvertConfig()
            {
                int convertCurrentType = 0;
                try
                {
                    //尝试读取dds读取配置
                    string filePath = @"DdsConvertGarnonexConfig.txt";
                    string[] lines = File.ReadAllLines(filePath);
                    // Takes the fourth line, splits on '=', and parses the trimmed text after the
                    // first '='. For example, "X = 2" yields 2. The relative path resolves against
                    // the current working directory.
                    convertCurrentType = int.Parse(lines[3].ToString().Split('=')[1].Trim(' '));
                }
                catch (Exception EX)
                {

                }
                // Any failure (missing file, fewer than four lines, no '=', or non-numeric text)
                // leaves the value at 0.
                return convertCurrentType;
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service, the block carries no code.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                // The logic snippet is indented one level inside the block.
                var strCreateVar = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, strCreateVar);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return string.Empty;
            }

            /// <summary>
            /// 获取代码片段
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {

                var tabSig = CodeSnippetSpaceStringHelper.tabSig;
                string code = "";

                // Both names are resolved through the service from the GUIDs stored at export.
                var source = varManageService.GetVarName(dataModel.SourceMessageListVariableGuid);
                var Result = varManageService.GetVarName(dataModel.ResultGuid);

                int convertCurrentType = ReadConvertConfig();
                // The config file is read on every code generation, so changing it affects the
                // next generated code. Convert or Both selects the fixed global controller; any
                // other value uses the parent controller's variable.
                if (convertCurrentType == (int)ConvertCurrent.Convert || convertCurrentType == (int)ConvertCurrent.Both)
                {
                    // The generated loop sets the result to True and then, for each configured
                    // topic key, looks for an item whose s_0001 equals the key. If none matches,
                    // it sets the result to False and prints a message re-encoded from UTF-8 to
                    // GBK. For example, with keys A and B and only A present, one message is
                    // printed for B and the result is False.
                    code = $@"{source}=[]
{source}=WINDHOVER_GarnonexController.GetAnalysisRst('RealTime')
{Result}=True
for key,value in  WINDHOVER_GarnonexController.config.items():
{tabSig}isTopicDataNull = False
{tabSig}for dataitem in {source}:
{tabSig}{tabSig}if(dataitem.s_0001 == key):
{tabSig}{tabSig}{tabSig}isTopicDataNull = True
{tabSig}{tabSig}{tabSig}break
{tabSig}if(isTopicDataNull is False):
{tabSig}{tabSig}{Result}=False
{tabSig}{tabSig}print (""主题""+key +"" ""+ value + ""的数据长度为0"").decode('utf-8').encode('gbk')";
                }
                else {
                    // This branch needs fatherGuid to resolve to a variable name; it comes from
                    // RelevanceControllerGuid at export.
                    var ddsController = varManageService.GetVarName(dataModel.fatherGuid);
                    // Same matching logic as the other branch, but the data and topic dictionary
                    // come from the parent controller's variable.
                    code = $@"{source}=[]
{source}={ddsController}.RetchAllTopicsData()
{Result}=True
for key,value in  {ddsController}.TopicsBlockCodeDic.items():
{tabSig}isTopicDataNull = False
{tabSig}for dataitem in {source}:
{tabSig}{tabSig}if(dataitem.s_0001 == key):
{tabSig}{tabSig}{tabSig}isTopicDataNull = True
{tabSig}{tabSig}{tabSig}break
{tabSig}if(isTopicDataNull is False):
{tabSig}{tabSig}{Result}=False
{tabSig}{tabSig}print (""主题 ""+key +"" ""+ value+ ""的数据长度为0"").decode('utf-8').encode('gbk')
";
                }

                return code;
            }
        }
    }
}
