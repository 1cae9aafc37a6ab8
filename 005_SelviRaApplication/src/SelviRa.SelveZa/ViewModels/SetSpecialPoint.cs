/*
 * Defines an editor component that configures a "special point" record and turns it into generated
 * Python assignments. The view model holds the editable values, a list of arrival points, and a
 * per-component variable name that is fixed once it has been chosen. GetStructures declares three
 * structures. GetVariables then creates one Object variable typed by the third structure and
 * remembers it, so that ExportProperties can put its Guid into a SetSpecialPointModel.
 * GetCodeResourceServices wraps that model in a ResourceService, which fills empty fields with "0"
 * and emits one assignment line per structure field, s_0001 to s_0010.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using SelviRa.Core.Helpers;
using SelviRa.SelveZa.Models;
using SelviRa.SelveZa.Models.ExportModel;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using Prism.Commands;
using Prism.Mvvm;
using SelviRa.Toolkit.ViewMdoels;

namespace SelviRa.SelveZa.ViewModels
{
    /// <summary>
    /// Component view model. It inherits template, variable and export plumbing from InvokableBase
    /// and overrides the variable, structure, export and code-resource hooks.
    /// </summary>
    internal class SetSpecialPoint : InvokableBase
    {
        #region 模板资源  
        /// <summary>
        /// Pack URI of the shared style dictionary. It must contain the keys "ViewTemplate" and
        /// "SetSpecialPointSettingTemplate" that the instance constructor reads.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.SelveZa;component/Resource/Styles/SelveZaStyles.xaml";

        private static ResourceDictionary templateDic;
        /// <summary>
        /// Runs once, the first time the type is used, so every instance shares one loaded
        /// ResourceDictionary instead of parsing the XAML again.
        /// </summary>
        static SetSpecialPoint()
        {
            templateDic = new ResourceDictionary
            {
                Source = new Uri(TemplateUri)
            };
        }
        #endregion
       /// <summary>
       /// Looks up both templates with an "as" cast, so a missing key or a wrong resource type
       /// leaves the template null instead of throwing.
       /// </summary>
       public SetSpecialPoint()
        {
            this.ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            this.SettingTemplate = templateDic["SetSpecialPointSettingTemplate"] as ControlTemplate;
            this.ComponentStyle = ComponentViewStyle.Screen;
            this.IsResize = false;
            // Takes a snapshot of the editor's variable names at construction. GetVarNewName
            // checks for name clashes against this snapshot only, so variables added later are not
            // seen.
            GetVariablesName();
        }

        [JsonIgnore]
        public List<string> varNames = new List<string>();

        /// <summary>
        /// Clears the list first, so calling this again replaces the snapshot instead of adding
        /// duplicates. It asks the editor singleton for its variables with both flags set to true.
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            var variables= EditorStudioViewModel.Instance.GetVariables(true, true);
            foreach (var item in variables)
            {
                varNames.Add(item.VariableName);
            }
        }

        /// <summary>
        /// Holds the variable name chosen by GetVarNewName. While it is non-empty, that method
        /// returns it unchanged.
        /// </summary>
        public string HistoryVarName = "";

        /// <summary>
        /// InfoType and the string fields below keep raw text. GetLogicCodeSnippet puts that text
        /// unquoted into the generated assignments, with "0" used when a field is empty.
        /// </summary>
        private string _InfoType = "";
        public string InfoType
        {
            get => _InfoType;
            set => SetProperty(ref _InfoType, value);
        }

        /// <summary>
        /// Enum choice. The generated code writes its integer value to s_0006, not its name.
        /// </summary>
        private SpecialTypes _SpecialType;
        public SpecialTypes SpecialType
        {
            get => _SpecialType;
            set => SetProperty(ref _SpecialType, value);
        }

        private string _RecvId = "";
        public string RecvId
        {
            get => _RecvId;
            set => SetProperty(ref _RecvId, value);
        }

        private string _Time1 = "";
        public string Time1
        {
            get => _Time1;
            set => SetProperty(ref _Time1, value);
        }

        private string _MsgId = "";
        public string MsgId
        {
            get => _MsgId;
            set => SetProperty(ref _MsgId, value);
        }

        private string _Lon = "";
        public string Lon
        {
            get => _Lon;
            set => SetProperty(ref _Lon, value);
        }
        
        private string _Lat = "";
        public string Lat
        {
            get => _Lat;
            set => SetProperty(ref _Lat, value);
        }

        private string _Time2 = "";
        public string Time2
        {
            get => _Time2;
            set => SetProperty(ref _Time2, value);
        }

        private string _Range = "";
        public string Range
        {
            get => _Range;
            set => SetProperty(ref _Range, value);
        }

        /// <summary>
        /// The airport fields are bindable state. ExportProperties does not copy them into the
        /// model.
        /// </summary>
        private string _AirportLat = "";
        public string AirportLat
        {
            get => _AirportLat;
            set => SetProperty(ref _AirportLat, value);
        }

        private string _AirportLon = "";
        public string AirportLon
        {
            get => _AirportLon;
            set => SetProperty(ref _AirportLon, value);
        }

        private string _AirportAlt = "";
        public string AirportAlt
        {
            get => _AirportAlt;
            set => SetProperty(ref _AirportAlt, value);
        }
        /// <summary>
        /// Eleven input-mode flags, InputMode1 to InputMode11, each starting as Manual. All of them
        /// raise change notification through SetProperty.
        /// </summary>
        private VarInputMode _inputMode1 = VarInputMode.Manual;
        public VarInputMode InputMode1
        {
            get => _inputMode1;
            set => SetProperty(ref _inputMode1, value);
        }
        private VarInputMode _inputMode2 = VarInputMode.Manual;

        public VarInputMode InputMode2
        {
            get => _inputMode2;
            set => SetProperty(ref _inputMode2, value);
        }

        private VarInputMode _inputMode3 = VarInputMode.Manual;
        public VarInputMode InputMode3
        {
            get => _inputMode3;
            set => SetProperty(ref _inputMode3, value);
        }

        private VarInputMode _inputMode4 = VarInputMode.Manual;
        public VarInputMode InputMode4
        {
            get => _inputMode4;
            set => SetProperty(ref _inputMode4, value);
        }

        private VarInputMode _inputMode5 = VarInputMode.Manual;
        public VarInputMode InputMode5
        {
            get => _inputMode5;
            set => SetProperty(ref _inputMode5, value);
        }

        private VarInputMode _inputMode6 = VarInputMode.Manual;
        public VarInputMode InputMode6
        {
            get => _inputMode6;
            set => SetProperty(ref _inputMode6, value);
        }

        private VarInputMode _inputMode7 = VarInputMode.Manual;
        public VarInputMode InputMode7
        {
            get => _inputMode7;
            set => SetProperty(ref _inputMode7, value);
        }
        private VarInputMode _inputMode8 = VarInputMode.Manual;
        public VarInputMode InputMode8
        {
            get => _inputMode8;
            set => SetProperty(ref _inputMode8, value);
        }
        private VarInputMode _inputMode9 = VarInputMode.Manual;
        public VarInputMode InputMode9
        {
            get => _inputMode9;
            set => SetProperty(ref _inputMode9, value);
        }
        private VarInputMode _inputMode10 = VarInputMode.Manual;
        public VarInputMode InputMode10
        {
            get => _inputMode10;
            set => SetProperty(ref _inputMode10, value);
        }
        private VarInputMode _inputMode11 = VarInputMode.Manual;
        public VarInputMode InputMode11
        {
            get => _inputMode11;
            set => SetProperty(ref _inputMode11, value);
        }
        /// <summary>
        /// The current arrival point. Adding a point selects it, and the delete command acts on
        /// whatever this holds.
        /// </summary>
        private ArrivePoint _SelectedArrivePoint;

        public ArrivePoint SelectedArrivePoint
        {
            get => _SelectedArrivePoint;
            set => SetProperty(ref _SelectedArrivePoint, value);
        }

        /// <summary>
        /// Public field behind ArrivePoints. Replacing it through the property setter raises
        /// PropertyChanged, while changing its contents raises the collection's own events.
        /// </summary>
        public ObservableCollection<ArrivePoint> arrivePoints = new ObservableCollection<ArrivePoint>();

        public ObservableCollection<ArrivePoint> ArrivePoints
        {
            get { return arrivePoints; }
            set
            {
                this.SetProperty(ref arrivePoints, value);
            }
        }

        private DelegateCommand<object> _AddArrivePointCommand;
        /// <summary>
        /// The command is created lazily on first access and then reused. The attributes keep it
        /// out of cloning and out of JSON.
        /// </summary>
        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand<object> AddArrivePointCommand => _AddArrivePointCommand ?? (_AddArrivePointCommand = new DelegateCommand<object>(ExecuteAddArrivePointCommand));

        /// <summary>
        /// Builds a unique default name, appends a new point and selects it.
        /// </summary>
        private void ExecuteAddArrivePointCommand(object obj)
        {
            var nameList = new List<string>();
            foreach(var arrive in ArrivePoints)
            {
                nameList.Add(arrive.ArriveName);
            }
            // The name starts at 到达点1. The loop counts up until it finds a free name. For example,
            // with 到达点1 and 到达点2 taken, index goes 1, 2, 3 and the result is 到达点3.
            string newName = "到达点1";

            int index = 0;
            while (nameList.Contains(newName))
            {
                index++;
                newName = $"到达点{index}";
            }
            
            ArrivePoint newPoint = new ArrivePoint
            {
                ArriveName = newName
            };
            ArrivePoints.Add(newPoint);

            // Selecting the new point lets the bound editor show it straight away.
            SelectedArrivePoint = newPoint;
        }

        private DelegateCommand<string> _DeleteArrivePointCommand;

        [CloneParameter(CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand<string> DeleteArrivePointCommand => _DeleteArrivePointCommand ?? (_DeleteArrivePointCommand = new DelegateCommand<string>(ExecuteDeleteArrivePointCommand));
        /// <summary>
        /// The string argument plays no part in the removal. Only SelectedArrivePoint is removed,
        /// nothing happens when it is null, and Remove does nothing for an item that is not in the
        /// collection.
        /// </summary>
        public void ExecuteDeleteArrivePointCommand(string Guid)
        {
            if (this._SelectedArrivePoint != null)
            {
                ArrivePoints.Remove(this._SelectedArrivePoint);
            }
        }
        /// <summary>
        /// Returns the cached HistoryVarName when it is set. Otherwise it works out a name that
        /// does not clash with varNames, stores it and returns it, so the first result sticks even
        /// if later calls pass other names.
        /// </summary>
        public string GetVarNewName(string name)
        {

            if (string.IsNullOrEmpty(this.HistoryVarName))
            {
                var index = 0;
                if (!varNames.Contains(name))
                {
                    // A name that is not in the snapshot is kept. A null name becomes "", and
                    // because "" leaves HistoryVarName empty, the next call works the name out
                    // again.
                    name = string.IsNullOrEmpty(name) ? "" : name;
                }
                else
                {
                    var newname = name;
                    // Appends _1, _2 and so on to the original name until it is free. For example,
                    // with 特殊点数据 and 特殊点数据_1 taken, the result is 特殊点数据_2.
                    while (varNames.Contains(name))
                    {
                        index++;
                        name = string.Format("{0}_{1}", newname, index);
                    }
                }
                this.HistoryVarName = name;
            }
            return HistoryVarName;
        }
        /// <summary>
        /// Records the variable that GetVariables produced, so ExportProperties can write its Guid.
        /// Until GetVariables runs with isBuiltIncomponent true, it is a bare new
        /// VariableInfoModel.
        /// </summary>
        private VariableInfoModel SpecialPointVariable = new VariableInfoModel();


        /// <summary>
        /// Adds one Object-typed variable for the special-point data to the base list and records
        /// it in SpecialPointVariable.
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // The structures are requested only to get the definition that types the variable,
            // through its Guid and its ObjectValues.
            var Structures = GetStructures(false);
            var result = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                ObservableCollection<StructureInfoModel> objectValues = new ObservableCollection<StructureInfoModel>();
                 // Index 2 is the third structure in the list. If the base call adds nothing, that
                 // is the special-point structure, because this class appends the airport,
                 // arrival-point and special-point structures in that order.
                 objectValues.Add(Structures[2]);
                 result.Add(new VariableInfoModel()
                {
                    Guid = this.NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("特殊点数据"),
                    VariableValue = "",
                    VariableType = VariableType.Object,
                    ObjectDefineGuid= Structures[2].Guid,
                    ObjectValues= objectValues,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                    Description = this.DisplayName
                });
                // result[0] is the first entry of the list. It is the variable just added only
                // when the base list was empty.
                SpecialPointVariable= result[0];
            }
            return result;
        }

        /// <summary>
        /// Appends three structure definitions to the base list: airport, arrival point and special
        /// point. Each one is tagged with this component's Region, FatherId and DisplayName.
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var result = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
               {
                    //机场
                    StructureInfoModel airPort = new StructureInfoModel();
                    // The structure Guids come from fixed internal indices 1, 2 and 3, so each
                    // structure has the same identity every time the method runs.
                    airPort.Guid =this.NewInterneStructureGuid(1);
                    airPort.StructureName = "机场数据结构";
                    airPort.Region = this.Region;
                    airPort.VariableSource = VariableSourceEnum.InnerVariable;
                    airPort.FatherId = this.FatherId;
                    airPort.Description = this.DisplayName;

                    airPort.MemberDefines = new List<VariableInfoModel>();
                    // Member Guids come from a fresh IdHelper.NewGuid() call each time, so members
                    // are not identified the same way across calls the way the structures
                    // themselves are.
                    airPort.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "机场经度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    airPort.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "机场纬度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    airPort.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "机场高度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });

                    result.Add(airPort);
                }
                //到达点
               {
                    StructureInfoModel reached = new StructureInfoModel();
                    // The arrival-point structure has three Double members: longitude, latitude
                    // and height.
                    reached.Guid = this.NewInterneStructureGuid(2);
                    reached.StructureName = "到达点数据结构";
                    reached.Region = this.Region;
                    reached.VariableSource = VariableSourceEnum.InnerVariable;
                    reached.FatherId = this.FatherId;
                    reached.Description = this.DisplayName;
                    

                    reached.MemberDefines = new List<VariableInfoModel>();
                    reached.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "经度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    reached.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "纬度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    reached.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "高度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });

                    result.Add(reached);
                }
                //特殊点结构
                {
                    // The special-point structure is the one that GetVariables uses to type the
                    // generated variable.
                    StructureInfoModel point = new StructureInfoModel();
                    point.Guid = this.NewInterneStructureGuid(3);
                    point.StructureName = "特殊点数据结构";
                    point.Region = this.Region;
                    point.VariableSource = VariableSourceEnum.InnerVariable;
                    point.FatherId = this.FatherId;
                    point.Description = this.DisplayName;
                    point.MemberDefines = new List<VariableInfoModel>();

                    // Its ten members line up by position with the ten fields s_0001 to s_0010
                    // that GetLogicCodeSnippet assigns. Reordering or inserting a member shifts
                    // that pairing, so both places need to change together.
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "数据名称",
                        VariableType = VariableType.String,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "信息类型",
                        VariableType = VariableType.Int,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "接收平台站号",
                        VariableType = VariableType.Int,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    // The first of the two members named 到达时间. By position it pairs with s_0004,
                    // which gets Time1.
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "到达时间",
                        VariableType = VariableType.Int,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "报文流水号",
                        VariableType = VariableType.Int,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "特殊点类型",
                        VariableType = VariableType.Int,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "经度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "纬度",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    // The second member named 到达时间. By position it pairs with s_0009, which gets
                    // Time2.
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "到达时间",
                        VariableType = VariableType.Int,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });
                    point.MemberDefines.Add(new VariableInfoModel
                    {
                        Guid = IdHelper.NewGuid(),
                        VariableName = "范围",
                        VariableType = VariableType.Double,
                        Region = this.Region,
                        VariableSource = VariableSourceEnum.InnerVariable,
                        FatherId = this.FatherId
                    });

                    result.Add(point);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a new SetSpecialPointModel instead of filling the dataModel argument. The base
        /// class fills the common fields first, then this method copies the variable Guid and the
        /// nine special-point values.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var result = new SetSpecialPointModel();
            base.ExportProperties(result);
            // The null-conditional guards against a null field. In practice the value is
            // meaningful only after GetVariables has recorded the generated variable.
            result.VarGuid = SpecialPointVariable?.Guid;
            result.InfoType = this.InfoType;
            result.RecvId = this.RecvId;
            result.Time1 = this.Time1;
            result.MsgId = this.MsgId;
            result.Lon = this.Lon;
            result.Lat = this.Lat;
            result.Time2 = this.Time2;
            result.Range = this.Range;
            result.SpecialType = this.SpecialType;
            return result;
        }

       /// <summary>
       /// Returns exactly one code resource service, built from the exported data model.
       /// </summary>
       public override List<SelviRa.Interfaces.ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var result = new List<SelviRa.Interfaces.ICodeResourceService>();
            SetSpecialPoint.ResourceService resourceService = new SetSpecialPoint.ResourceService(DataModel);
            result.Add(resourceService);
            return result;
        }
        /// <summary>
        /// Generates the Python block for one exported special point. It works from its own copy of
        /// the model's values, not from the view model.
        /// </summary>
        public class ResourceService : SelviRa.Interfaces.IPyCodeResourceService
        {
            private SetSpecialPointModel dataModel;
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            /// <summary>
            /// Copies every key of the exported element into a fresh model through SetProperty.
            /// Python's time module is then declared as a dependency in both LibResourceModels and
            /// DependentLibs.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                this.dataModel = new SetSpecialPointModel();
                foreach (var key in DataModel.Keys)
                {
                    this.dataModel.SetProperty(key, DataModel[key]);
                }

                var timeLib = new LibResourceModel(LibTypeEnum.ThirdLib, "time", ImportTypeEnum.Import);

                LibResourceModels.Add(timeLib);
                DependentLibs.Add(new PythonLibResource(timeLib));
            }
            public List<VariableInfoModel> InternalVariables { get; } = new List<VariableInfoModel>();
            /// <summary>
            /// With no code-management service, it returns a block that has this model's Guid and
            /// Name but null content. Otherwise it returns the logic snippet indented by the
            /// service.
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                if (varManageService == null)
                {
                    return new BlockResourceModel(
                        this.dataModel.Guid,
                        this.dataModel.Name,
                        null);
                }
                //代码      
                var logicCode = GetLogicCodeSnippet(varManageService);
                //缩进          
                var content = varManageService.Indent(logicCode);
                return new BlockResourceModel(
                this.dataModel.Guid,
                this.dataModel.Name,
                content);
            }

            /// <summary>
            /// Returns null. The only import dependency is declared through the library lists
            /// filled in the constructor.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            /// <summary>
            /// Looks up the variable name for VarGuid, fills empty fields with "0", then writes one
            /// assignment line for each structure field.
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                var specialPoint = "";
                specialPoint += varManageService.GetVarName(this.dataModel.VarGuid);
                // These defaults are written back into dataModel, so they stay in place for any
                // later call on the same service.
                if(string.IsNullOrEmpty(this.dataModel.InfoType))
                {
                    this.dataModel.InfoType = "0";
                }
                if (string.IsNullOrEmpty(this.dataModel.RecvId))
                {
                    this.dataModel.RecvId = "0";
                }
                if (string.IsNullOrEmpty(this.dataModel.Time1))
                {
                    this.dataModel.Time1 = "0";
                }
                if (string.IsNullOrEmpty(this.dataModel.MsgId))
                {
                    this.dataModel.MsgId = "0";
                }
                if (string.IsNullOrEmpty(this.dataModel.Lon))
                {
                    this.dataModel.Lon = "0";
                }
                if (string.IsNullOrEmpty(this.dataModel.Lat))
                {
                    this.dataModel.Lat = "0";
                }
                if (string.IsNullOrEmpty(this.dataModel.Time2))
                {
                    this.dataModel.Time2 = "0";
                }
                if (string.IsNullOrEmpty(this.dataModel.Range))
                {
                    this.dataModel.Range = "0";
                }
                // Each line is "\r\n" plus the variable name, ".s_000N=" and the field's raw text.
                // s_0001 gets the quoted literal 'teshudian', and the block ends with a trailing
                // "\r\n". For example, with the variable sp, Lon "116.4" and Lat "", the output
                // includes sp.s_0007=116.4 and sp.s_0008=0.
                return string.Format(
                        "\r\n{0}.s_0001='teshudian'" +
                        "\r\n{1}.s_0002={2}" +
                        "\r\n{3}.s_0003={4}"+
                        "\r\n{5}.s_0004={6}"+
                        "\r\n{7}.s_0005={8}"+
                        "\r\n{9}.s_0006={10}"+
                        "\r\n{11}.s_0007={12}"+
                        "\r\n{13}.s_0008={14}"+
                        "\r\n{15}.s_0009={16}"+
                        "\r\n{17}.s_0010={18}"+"\r\n"
                    , specialPoint, specialPoint, this.dataModel.InfoType, specialPoint, this.dataModel.RecvId, specialPoint, this.dataModel.Time1
                    , specialPoint, this.dataModel.MsgId, specialPoint, (int)this.dataModel.SpecialType, specialPoint, this.dataModel.Lon, specialPoint, this.dataModel.Lat, specialPoint, this.dataModel.Time2, specialPoint, this.dataModel.Range);
            }
        }
    }
    
}

namespace SelviRa.SelveZa.Models
{
    /// <summary>
    /// Bindable arrival-point entry shown in SetSpecialPoint.ArrivePoints. Each property raises
    /// PropertyChanged through SetProperty.
    /// </summary>
    public class ArrivePoint : BindableBase
    {
        public ArrivePoint()
        {
        }
        /// <summary>
        /// The name is a string that starts empty. SetSpecialPoint's add command sets it to a
        /// unique 到达点N value.
        /// </summary>
        private string _ArriveName="";
        public string ArriveName
        {
            get => _ArriveName;
            set => SetProperty(ref _ArriveName, value);
        }
        /// <summary>
        /// The coordinates and the altitude are kept as text, each starting as an empty string.
        /// </summary>
        private string _ArriveLat="";
        public string ArriveLat
        {
            get => _ArriveLat;
            set => SetProperty(ref _ArriveLat, value);
        }
        private string _ArriveLon="";
        public string ArriveLon
        {
            get => _ArriveLon;
            set => SetProperty(ref _ArriveLon, value);
        }
        private string _ArriveAlt="";
        public string ArriveAlt
        {
            get => _ArriveAlt;
            set => SetProperty(ref _ArriveAlt, value);
        }
        /// <summary>
        /// Three input-mode flags, each starting as Manual.
        /// </summary>
        private VarInputMode _inputMode1 = VarInputMode.Manual;
        public VarInputMode InputMode1
        {
            get => _inputMode1;
            set => SetProperty(ref _inputMode1, value);
        }
        private VarInputMode _inputMode2 = VarInputMode.Manual;

        public VarInputMode InputMode2
        {
            get => _inputMode2;
            set => SetProperty(ref _inputMode2, value);
        }

        private VarInputMode _inputMode3 = VarInputMode.Manual;
        public VarInputMode InputMode3
        {
            get => _inputMode3;
            set => SetProperty(ref _inputMode3, value);
        }
    }
}
