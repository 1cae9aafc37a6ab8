/*
 * Editor component whose generated Python loads a JSON file of records into a list variable. The
 * view model holds a file path, picked through an open-file dialog, and the selected variable.
 * GetStructures declares an internal four-member structure, and GetVariables declares an internal
 * array of that structure, named uniquely against the editor's variable names gathered at
 * construction. ExportProperties copies the settings into a ReadGarnonexDataModel, and
 * GetCodeResourceServices wraps that model in the nested ResourceService, which lists json, io and
 * the aliased MessageCommand library as dependencies and renders the loading code. Overrides that
 * only call base keep the default link, search and sync behavior.
 */
using SelviRa.Core.Helpers;
using SelviRa.FileOperationComponents.Models.ExportModel;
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
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace SelviRa.FileOperationComponents.ViewModels
{
    public class ReadGarnonexData : InvokableBase
    {
        /// <summary>
        /// Pack URI of the style dictionary holding this component's view and settings templates;
        /// WriteGarnonexData loads the same one.
        /// </summary>
        private const string TemplateUri =
            "pack://application:,,,/SelviRa.FileOperationComponents;component/Resource/Styles/FileOperationComponentsStyles.xaml";

        /// <summary>
        /// Loaded once per type in the static constructor and shared by every instance.
        /// </summary>
        private static ResourceDictionary templateDic;

        private string _FilePath;

        /// <summary>
        /// Created on the first read of SelectFilePath, so one command instance is reused.
        /// </summary>
        private DelegateCommand<Window> _SelectFilePath;

        /// <summary>
        /// Null until first read; the getter then fills it with a default.
        /// </summary>
        private VariableInfoModel _selectedVariableItem;

        private VarInputMode _inputMode = VarInputMode.Manual;

        /// <summary>
        /// CheckError treats a null or empty value as an error, and the code generator embeds the
        /// value as a quoted Python literal.
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                SetProperty(ref _FilePath, value);
            }
        }

        /// <summary>
        /// Kept out of JSON serialization; a new instance rebuilds the command on first access.
        /// </summary>
        [CloneParameter(Model.Attributes.CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> SelectFilePath
        {
            get
            {
                if(_SelectFilePath == null)
                {
                    // The parameter is the window hosting the settings view; it is closed after
                    // the dialog whether or not a file was chosen, and a null window is tolerated.
                    _SelectFilePath = new DelegateCommand<Window>((wins) =>
                    {
                        using var openFileDialog = new OpenFileDialog();
                        openFileDialog.Title = "请选择存放Garnonex数据文件";
                        // Limits the picker to .json files, matching the json.loads call in the
                        // generated code.
                        openFileDialog.Filter = "json文件(*.json)|*.json";
                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                FilePath = openFileDialog.FileName;
                            }
                            catch (System.Exception)
                            {

                            }
                        }
                        wins?.Close();
                        return;
                    });
                }
                return _SelectFilePath;
            }
        }

        [CloneParameter(Model.Attributes.CloneMode.DeepClone, 0)]
        public VariableInfoModel SelectedVariableItem
        {
            get
            {
                // Lazy default: the first entry of GetVariables(true, true). That list always ends
                // with the built-in array variable when isBuiltIncomponent is true, so First() has
                // an entry to return; with no inherited variables the default is the component's
                // own array.
                if (_selectedVariableItem == null)
                {
                    _selectedVariableItem = GetVariables(true, true).First();
                }
                return _selectedVariableItem;
            }
            set
            {
                SetProperty(ref _selectedVariableItem, value);
            }
        }

        /// <summary>
        /// Builds the resource dictionary once per type, before the first instance, so the instance
        /// constructor can index it directly.
        /// </summary>
        static ReadGarnonexData()
        {
            templateDic = new ResourceDictionary
            {
                Source = new Uri(TemplateUri)
            };
        }

        public ReadGarnonexData()
        {
            // Both templates are looked up by key in the shared dictionary; the as-cast leaves the
            // property null if the entry is not a ControlTemplate.
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["ReadGarnonexDataSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.Circle;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
            // Takes a snapshot of existing variable names now; GetVarNewName checks uniqueness
            // only against this snapshot unless GetVariablesName is called again.
            GetVariablesName();
        }

        /// <summary>
        /// 变量名列表
        /// </summary>
        [JsonIgnore]
        public List<string> varNames = new List<string>();

        /// <summary>
        /// 获取所有变量的名称，包括随组件的变量。
        /// </summary>
        public void GetVariablesName()
        {
            // Cleared first so that repeated calls rebuild the list instead of appending duplicate
            // names.
            varNames.Clear();
            var varList = EditorStudioViewModel.Instance.GetVariables();
            foreach (var varModel in varList)
            {
                varNames.Add(varModel.VariableName);
            }
        }

        /// <summary>
        /// Holds the name GetVarNewName chose for the built-in array variable; once set, it pins
        /// that name for every later GetVariables call.
        /// </summary>
        public string varHistoryVarName = "";
        public override string CheckError(string ErrorText = null)
        {
            // Reset on every check so that a corrected path clears an earlier message; the base
            // class receives this component's message, and the ErrorText argument is not used.
            this.ErrorText = "";
            if (string.IsNullOrEmpty(FilePath))
            {
                this.ErrorText = "文件路径不能为空";
            }
            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// 获取变量列表
        /// 有继承的需重写此方法
        /// </summary>
        /// <param name="IsSelfBuilt">是否为实例化变量</param>
        /// <param name="isBuiltIncomponent">是否为随组件的变量</param>
        /// <returns></returns>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            //数据结构列表
            var structures = GetStructures(false, true);

            // Base variables come first; the built-in array, if any, is appended after them.
            var variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            // The built-in array variable is declared only when isBuiltIncomponent is true. Its
            // items are objects of structures[0], which exists because GetStructures(false, true)
            // always appends the FC structure.
            if (isBuiltIncomponent)
            {

                // The name comes from GetVarNewName, so the first call fixes it and later calls
                // reuse varHistoryVarName even if varNames has changed.
                variables.Add(
                new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("读取的garnonex数据列表",ref varHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Array,
                    ObjectDefineGuid = structures[0].Guid,
                    ArrayItemType = VariableType.Object,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName
                });
            }
            return variables;
        }


        /// <summary>
        /// 获取数据结构
        /// </summary>
        /// <param name="IsSelfBuilt">是否为实例化变量</param>
        /// <param name="isBuiltIncomponent">是否为随组件的变量</param>
        /// <returns></returns>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<StructureInfoModel> structures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            // Declares the internal record structure with members of type string, int, string and
            // bytes, in the same order the generated loop passes topicName, timestamp, timeStr and
            // data to DDSDataItem.
            if (isBuiltIncomponent)
            {
                //数据结构
                var structure = new StructureInfoModel();
                structure.Guid = NewInterneStructureGuid(1);
                structure.StructureName = "FC数据结构";
                structure.Region = Region;
                structure.VariableSource = VariableSourceEnum.InnerVariable;
                structure.FatherId = FatherId;
                structure.Description = DisplayName;
                structure.MemberDefines = new List<VariableInfoModel>();
                structure.MemberDefines.Add(
                    new VariableInfoModel()
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "主题名",
                        VariableType = VariableType.String,
                        Region = Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = FatherId
                    });
                structure.MemberDefines.Add(
                    new VariableInfoModel()
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "时间戳",
                        VariableType = VariableType.Int,
                        Region = Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = FatherId
                    });
                structure.MemberDefines.Add(
                    new VariableInfoModel()
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "时间",
                        VariableType = VariableType.String,
                        Region = Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = FatherId
                    });
                structure.MemberDefines.Add(
                    new VariableInfoModel()
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "数据",
                        VariableType = VariableType.Bytes,
                        Region = Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = FatherId
                    });
                structures.Add(structure);//声明变量列表
            }
            return structures;
        }

        /// <summary>
        /// Returns HistoryVarName if it is already set. Otherwise it picks the first name not in
        /// varNames by appending _1, _2 and so on to the base, then stores and returns that name.
        /// Example: if varNames holds X and X_1, the loop tries X_1 and then X_2 and returns X_2. A
        /// null name absent from varNames becomes an empty string.
        /// </summary>
        public string GetVarNewName(string name, ref string HistoryVarName)
        {
            if(string.IsNullOrEmpty(HistoryVarName))
            {
                int i = 0;
                if(varNames.Contains(name) == false)
                {
                    name = name ?? "";
                }
                else
                {
                    string baseName = name;
                    while (varNames.Contains(name))
                    {
                        i++;
                        name = string.Format("{0}_{1}", baseName, i);
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }
        /// <summary>
        /// Adds the selected variable's GUID to the base keys. Reading SelectedVariableItem here
        /// may create its lazy default, and a null or empty GUID is left out.
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            List<string> keys = base.GetVariableChangeList(Keys);
            if (!string.IsNullOrEmpty(SelectedVariableItem?.Guid))
            {
                keys.Add(SelectedVariableItem?.Guid);
            }
            return keys;
        }

        /// <summary>
        /// 导出属性
        /// </summary>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // Builds a fresh model and ignores the dataModel argument; the base call fills the
            // shared element fields before the two component fields are set.
            var model = new ReadGarnonexDataModel();
            base.ExportProperties(model);
            model.FilePath = FilePath;
            // Reading the property supplies the lazy default, so this is null only if the
            // selection was explicitly set to null.
            model.VariableGuid = SelectedVariableItem?.Guid;
            return model;
        }

        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        /// <summary>
        /// 以当前组件为起点检查连接关系，确保目标组件能连接，返回true代表通过验证，false代表未通过
        /// 有继承的需重写此方法
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        /// <summary>
        /// 以当前组件为终点检查连接关系，确保起点组件能连接，返回true代表通过验证，false代表未通过
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        /// <summary>
        /// 同步其他组件的更改到当前组件
        /// 有继承的需重写此方法
        /// </summary>
        /// <param name="DataModel"></param>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        /// <summary>
        /// 获取资源生成器，返回null则忽略
        /// </summary>
        /// <returns></returns>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Returns a single service. The MessageCommand dependency is attached here because
            // AssemblyName is a member of the component, not of the service.
            var services = new List<ICodeResourceService>();
            var service = new ResourceService(DataModel);

            // Imported under the alias WINDHOVER_MessageCommand, which the generated loop uses to
            // construct DDSDataItem objects.
            LibResourceModel lib = new LibResourceModel(LibTypeEnum.AssemblyLib,
                    "MessageCommand", //代码前缀，例如对应的是import EngGan;中的EngGan
                    ImportTypeEnum.ImportAs,
                    AssemblyName,
                    "WINDHOVER_MessageCommand");
            service.DependentLibs.Add(new PythonLibResource(lib));


            services.Add(service);
            return services;
        }

        /// <summary>
        /// Turns an exported ElementModel into Python: it rebuilds a ReadGarnonexDataModel from the
        /// element's keys, declares the library dependencies and renders the loading code.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            private ReadGarnonexDataModel dataModel;
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<SelviRa.Model.CodeGeneratorModels.LibResource> DependentLibs { get; set; } = new List<LibResource>();

            public ResourceService(ElementModel DataModel)
            {
                dataModel = new ReadGarnonexDataModel();
                // Copies every key of the element onto the model by property name through
                // ObjHelper, then sets FilePath once more directly from the element.
                foreach (var item in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, item, DataModel[item]);
                }
                dataModel.FilePath = ObjHelper.GetProperty<string>(DataModel, "FilePath");

                LibResourceModel json = new LibResourceModel(LibTypeEnum.ThirdLib,
                    "json", //代码前缀，例如对应的是import EngGan;中的EngGan
                    ImportTypeEnum.Import,
                    null,
                    null);
                LibResourceModel io = new LibResourceModel(LibTypeEnum.ThirdLib,
                    "io", //代码前缀，例如对应的是import EngGan;中的EngGan
                    ImportTypeEnum.Import,
                    null,
                    null);
                // json and io go into both lists: as plain models in LibResourceModels and wrapped
                // as PythonLibResource in DependentLibs.
                this.LibResourceModels.Add(json);
                this.LibResourceModels.Add(io);
                this.DependentLibs.Add(new PythonLibResource(json));
                this.DependentLibs.Add(new PythonLibResource(io));
            }

            /// <summary>
            /// Returns a new empty list on every read, so this service declares no internal
            /// variables.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service, only the block's Guid and Name are returned,
                // with null code.
                if (varManageService == null)
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                // The logic snippet is indented one level by the service before it is wrapped in
                // the block.
                var code = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);

                return new BlockResourceModel(dataModel.Guid, dataModel.Name, code);
            }


            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // Returns null; this component's libraries are listed in LibResourceModels and
                // DependentLibs instead.
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                string tabSig = CodeSnippetSpaceStringHelper.tabSig;
                // Resolves the Python name of the target list variable from its GUID.
                var varName = varManageService.GetVarName(dataModel.VariableGuid);

                // Builds a single-quoted Python literal. Backslashes are doubled first and single
                // quotes escaped second, so the backslashes added for quotes are not doubled
                // again. Example: C:\d\a'b.json becomes 'C:\\d\\a\'b.json'. A null path yields ''.
                var filePath = "'" + dataModel.FilePath?.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                // The generated code resets the target list, reads the whole file, decodes it
                // while ignoring bad UTF-8 bytes, and parses the JSON. For each record it reads
                // keys s_0001 to s_0004 into topicName, timestamp, timeStr and data, builds a
                // DDSDataItem and appends it. Loop-body lines carry tabSig, and
                // GetBlockResourceModel indents the whole block.
                return $@"
{varName} = []
f = open({filePath}, 'r')
temp= json.loads(f.read().decode('utf8','ignore'))
f.close()
for emp in temp:
{tabSig}topicName = str(emp['s_0001'].encode('utf-8'))
{tabSig}timestamp= int(emp['s_0002'])
{tabSig}timeStr= str(emp['s_0003'].encode('utf-8'))
{tabSig}data= emp['s_0004'].encode('utf-8')
{tabSig}ddSDataItem = WINDHOVER_MessageCommand.DDSDataItem(topicName, timestamp, timeStr, data)
{tabSig}{varName}.append(ddSDataItem)
    

";
            }
        }
    }
}
