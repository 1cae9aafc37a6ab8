/*
 * Defines an editor component that collects airport settings and a boolean flag, publishes
 * matching inner variables, and turns the settings into Python assignment lines. GetStructures
 * adds a six-member structure, and GetVariables adds an object variable of that structure plus a
 * bool variable; their names are made unique against the editor's existing variable names once and
 * then reused. ExportProperties copies the settings and the two variables' Guids into a
 * SetReturnCommandModel. GetCodeResourceServices passes that model to the nested ResourceService,
 * which resolves the Guids to names and emits the code. GetVariables must run before
 * ExportProperties, or the exported Guids belong to the placeholder instances created by the field
 * initializers.
 */
using SelviRa.Core.Helpers;
using SelviRa.Core.ViewModels;
using SelviRa.SelveZa.Models;
using SelviRa.SelveZa.Models.ExportModel;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.SelveZa.ViewModels
{
    /// <summary>
    /// Component view model whose settings are validated by CheckError, exported by
    /// ExportProperties and turned into code by ResourceService.
    /// </summary>
    class SetReturnCommand : InvokableBase
    {
        const string TemplateUri = "pack://application:,,,/SelviRa.SelveZa;component/Resource/Styles/SelveZaStyles.xaml";

        /// <summary>
        /// Loaded once per process by the static constructor and shared by every instance, so each
        /// instance constructor can look up its templates without reparsing the XAML.
        /// </summary>
        static ResourceDictionary templateDic;
        static SetReturnCommand()
        {
             templateDic = new ResourceDictionary()
            {
                Source = new Uri(TemplateUri)
            };
        }

        /// <summary>
        /// Snapshot of the editor's variable names, used by GetVarNewName to avoid clashes; it is
        /// refreshed only when GetVariablesName runs, which the constructor does once.
        /// </summary>
        [JsonIgnore]
        public List<string> varNames = new List<string>();
        /// <summary>
        /// Cached unique name of the airport-data variable; once non-empty, GetVarNewName returns
        /// it unchanged, so the name stays stable across repeated GetVariables calls.
        /// </summary>
        public string HistoryVarName = "";
        /// <summary>
        /// Cached unique name of the bool variable, kept by the same rule as HistoryVarName.
        /// </summary>
        public string ReturnHistoryVarName = "";
        /// <summary>
        /// Both template keys must exist in the shared dictionary, otherwise the `as` casts leave
        /// the templates null.
        /// </summary>
        public SetReturnCommand()
        {
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["SetReturnCommandSettingTemplate"] as ControlTemplate;
            ComponentStyle = Core.Helpers.ComponentViewStyle.Control;
            IsResize = false;
            GetVariablesName();
        }
        public void GetVariablesName()
        {
            varNames.Clear();
            foreach (VariableInfoModel variable in Toolkit.ViewMdoels.EditorStudioViewModel.Instance.GetVariables())
            {
                varNames.Add(variable.VariableName);
            }
        }
        private SelviRa.SelveZa.Models.AirPorts _AirPort = SelviRa.SelveZa.Models.AirPorts.首都机场;
        public SelviRa.SelveZa.Models.AirPorts AirPort
        {
            get { return _AirPort; }
            set { SetProperty(ref _AirPort, value); }
        }

        /// <summary>
        /// Longitude, latitude, altitude and track heading are kept as raw strings; ResourceService
        /// writes them into the generated code without quotes or conversion.
        /// </summary>
        private string _AirPortLon = "";
        public string AirPortLon
        {
            get { return _AirPortLon; }
            set { SetProperty(ref _AirPortLon, value); }
        }
        private string _AirPortLat = "";
        public string AirPortLat
        {
            get { return _AirPortLat; }
            set { SetProperty(ref _AirPortLat, value); }
        }
        private string _AirPortAlt = "";
        public string AirPortAlt
        {
            get { return _AirPortAlt; }
            set { SetProperty(ref _AirPortAlt, value); }
        }
        private string _TrackHeading = "";
        public string TrackHeading
        {
            get { return _TrackHeading; }
            set { SetProperty(ref _TrackHeading, value); }
        }

        private VarInputMode _inputMode = VarInputMode.Manual;
        public VarInputMode InputMode
        {
            get => _inputMode;
            set => SetProperty(ref _inputMode, value, nameof(InputMode));
        }

        private VarInputMode _inputMode1 = VarInputMode.Manual;
        public VarInputMode InputMode1
        {
            get => _inputMode1;
            set => SetProperty(ref _inputMode1, value, nameof(InputMode1));
        }

        private VarInputMode _inputMode2 = VarInputMode.Manual;
        public VarInputMode InputMode2
        {
            get => _inputMode2;
            set => SetProperty(ref _inputMode2, value, nameof(InputMode2));
        }

        private VarInputMode _inputMode3 = VarInputMode.Manual;
        public VarInputMode InputMode3
        {
            get => _inputMode3;
            set => SetProperty(ref _inputMode3, value, nameof(InputMode3));
        }

        private VarInputMode _inputMode4 = VarInputMode.Manual;
        public VarInputMode InputMode4
        {
            get => _inputMode4;
            set => SetProperty(ref _inputMode4, value, nameof(InputMode4));
        }

        private bool _IsNowReturn = true;

        public bool IsNowReturn
        {
            get { return _IsNowReturn; }
            set { if (value != _IsNowReturn) { SetProperty(ref _IsNowReturn, value); RaisePropertyChanged(nameof(IsNowReturn)); } }
        }

        /// <summary>
        /// Writes the chosen name into the ref argument, so passing a field caches it there. If the
        /// base name is not taken, it is used as is (null becomes ""). Otherwise _1, _2 and so on
        /// are appended until the name is free; with "A" and "A_1" taken, the result is "A_2". When
        /// the cache is already set, the name argument is ignored.
        /// </summary>
        public string GetVarNewName(string name, ref string HistoryVarName)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int index = 0;
                if (!varNames.Contains(name)) name = name ?? "";
                else { var baseName = name; while (varNames.Contains(name)) { index++; name = $"{baseName}_{index}"; } }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }
        /// <summary>
        /// Placeholders until GetVariables replaces them; ExportProperties reads their Guids.
        /// </summary>
        VariableInfoModel NowReturnVariable = new VariableInfoModel();
        VariableInfoModel AirPortVariable = new VariableInfoModel();
        /// <summary>
        /// The inner variables are added only when isBuiltIncomponent is true; otherwise the base
        /// list is returned unchanged and the cached variables are not touched.
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // The object variable is typed by the first structure in this list and also carries
            // that structure as its object value.
            var structures = GetStructures(false, true);
            var vars = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                var structureObjs = new ObservableCollection<StructureInfoModel>();
                structureObjs.Add(structures[0]);
                vars.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("返航机场数据", ref HistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Object,
                    ObjectDefineGuid = structures[0].Guid,
                    ObjectValues = structureObjs,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName
                }); ;
                vars.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("立即返航", ref ReturnHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Bool,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName
                });
                // Caches entries 0 and 1 of the combined list, so it relies on their position in
                // the list rather than on the variable names.
                AirPortVariable = vars[0];
                NowReturnVariable = vars[1];
            }
            return vars;

        }


        /// <summary>
        /// The incoming argument is not used; the message is rebuilt from this component's state
        /// and handed to the base class. The airport choice is not checked because an enum field
        /// always holds a value.
        /// </summary>
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
            // Any one of the four strings being null or empty is enough to set the message. Values
            // are not checked as numbers.
            if (string.IsNullOrEmpty(AirPortLon) || string.IsNullOrEmpty(AirPortLat) || string.IsNullOrEmpty(AirPortAlt) || string.IsNullOrEmpty(TrackHeading))
            {
                this.ErrorText = "设置返航指令组件存在未填数据";
            }
            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// The dataModel argument is ignored; a new SetReturnCommandModel is always created and
        /// filled, first with the base properties.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var model = new SelviRa.SelveZa.Models.ExportModel.SetReturnCommandModel();
            base.ExportProperties(model);
            model.NowReturnGuid = NowReturnVariable?.Guid;
            model.AirPortGuid = AirPortVariable?.Guid;
            model.NowReturnValue = IsNowReturn;
            model.AirPortLon = AirPortLon;
            model.AirPortID = AirPort;
            model.AirPortLat = AirPortLat;
            model.AirPortAlt = AirPortAlt;
            model.TrackHeading = TrackHeading;
            return model;
        }


        /// <summary>
        /// The member Guids come from IdHelper.NewGuid on every call, so they differ from call to
        /// call. The structure Guid comes from NewInterneStructureGuid(1).
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structureModels = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);

            if (isBuiltIncomponent)
            {
                // The generated code assigns six fields in the same order as these six members: a
                // string name, then five Int members.
                var airPortStructure = new StructureInfoModel()
                {
                    Guid = NewInterneStructureGuid(1),
                    StructureName = "机场数据结构",
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName,
                    MemberDefines = new List<VariableInfoModel>()
                    {
                        new VariableInfoModel(){ Guid=IdHelper.NewGuid(), VariableName = "数据名称",VariableType= VariableType.String,
                        Region=Region, VariableSource = VariableSourceEnum.InnerVariable ,FatherId=FatherId
                        },
                        new VariableInfoModel(){ Guid=IdHelper.NewGuid(), VariableName = "机场ID",VariableType= VariableType.Int,
                                            Region = Region, VariableSource = VariableSourceEnum.InnerVariable,FatherId=FatherId
                        },
                        new VariableInfoModel(){ Guid=IdHelper.NewGuid(), VariableName = "机场经度",VariableType= VariableType.Int,
                                            Region = Region, VariableSource = VariableSourceEnum.InnerVariable,FatherId=FatherId
                        },
                        new VariableInfoModel(){ Guid=IdHelper.NewGuid(), VariableName = "机场纬度",VariableType= VariableType.Int,
                                            Region = Region, VariableSource = VariableSourceEnum.InnerVariable,FatherId=FatherId
                        },new VariableInfoModel(){ Guid=IdHelper.NewGuid(), VariableName = "机场高度",VariableType= VariableType.Int,
                                            Region = Region, VariableSource = VariableSourceEnum.InnerVariable,FatherId=FatherId
                        },new VariableInfoModel(){ Guid=IdHelper.NewGuid(), VariableName = "跑道航向",VariableType= VariableType.Int,
                                            Region = Region, VariableSource = VariableSourceEnum.InnerVariable,FatherId=FatherId}
                    }
                };
                structureModels.Add(airPortStructure);
            }

            return structureModels;
        }

        /// <summary>
        /// Code generator for one exported SetReturnCommandModel. It contributes no imports and no
        /// internal variables, and supplies a single block of assignment lines.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, ICodeResourceService, IGetBlockResourceModel, IGetLibResourceModel, IExecuteComponent, IBaseComponent, IDependencies, IImportCodeSnippet, Interfaces.ComponentInterface.ResourceClass.IInternalVariables, ILogicCodeSnippet
        {
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<Model.CodeGeneratorModels.LibResource> DependentLibs { get; set; } = new List<Model.CodeGeneratorModels.LibResource>();

            SetReturnCommandModel dataModel;
            /// <summary>
            /// First copies every key of the element model onto a typed model by property name. It
            /// then reads AirPortID again through GetProperty&lt;AirPorts&gt;, so the value cast to
            /// int in the snippet comes from that typed read.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new SetReturnCommandModel();
                foreach (var item in DataModel.Keys)
                    ObjHelper.SetProperty(dataModel, item, DataModel[item]);
                dataModel.AirPortID = ObjHelper.GetProperty<AirPorts>(DataModel, nameof(dataModel.AirPortID));
                // Registers the third-party "time" library in both the resource list and the
                // dependency list.
                LibResourceModel libResourceModel = new LibResourceModel(LibTypeEnum.ThirdLib, "time");
                LibResourceModels.Add(libResourceModel);
                DependentLibs.Add(new PythonLibResource(libResourceModel));
            }
            /// <summary>
            /// Returns a new empty list on every access.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            /// <summary>
            /// Without a code management service there is no way to resolve variable names, so only
            /// the Guid and name block is returned, with no code.
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name);
                }
                var content = varManageService.Indent(GetLogicCodeSnippet(varManageService));
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, content);
            }

            /// <summary>
            /// Returning null means this component adds no import lines.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            /// <summary>
            /// Resolves both variable names from the exported Guids, then builds one line per
            /// assignment with no indentation; GetBlockResourceModel adds the indent. The bool
            /// interpolates as True or False, which matches Python's literals. The four setting
            /// strings are inserted verbatim, so AirPortLon "116.5" yields
            /// `&lt;name&gt;.s_0003=116.5`, and an empty value leaves an assignment with nothing on
            /// its right side.
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                var tabSig = CodeSnippetSpaceStringHelper.tabSig;

                string nowReturn = "";
                string airportData = "";

                nowReturn += varManageService.GetVarName(dataModel.NowReturnGuid);
                airportData += varManageService.GetVarName(dataModel.AirPortGuid);
                // AirPortID is written as the enum's integer value. The verbatim string keeps each
                // assignment on its own line and ends with a newline.
                return $@"{nowReturn}={dataModel.NowReturnValue}
{airportData}.s_0001='fanhang'
{airportData}.s_0002={(int)dataModel.AirPortID}
{airportData}.s_0003={dataModel.AirPortLon}
{airportData}.s_0004={dataModel.AirPortLat}
{airportData}.s_0005={dataModel.AirPortAlt}
{airportData}.s_0006={dataModel.TrackHeading}
";
            }

        }
        /// <summary>
        /// Returns a list with exactly one service, built from the model produced by
        /// ExportProperties.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var CodeServices = new List<ICodeResourceService>();
            var codeResourceService = new ResourceService(DataModel);
            CodeServices.Add(codeResourceService);
            return CodeServices;
        }

    }
}
