/*
 * Defines an editor block that takes two points, each given as longitude and latitude expressions,
 * and writes the heading angle between them to an output variable. The CalculateAngle view model
 * holds the four expressions and the chosen output variable, offers its own built-in output
 * variable, checks its input and exports its state as a CalculateAngleModel. For code generation,
 * GetCodeResourceServices wraps that exported ElementModel in the nested ResourceService.
 * ResourceService copies the model's keys back into a CalculateAngleModel and emits a Python
 * snippet that depends on the math module.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.Attributes;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.GeographicalCoordinatesComponents.Models.ExportModel;

namespace SelviRa.GeographicalCoordinatesComponents.ViewModels
{
    public class CalculateAngle : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.GeographicalCoordinatesComponents;component/Resource/Styles/GeographicalCoordinatesComponentsStyles.xaml";
        private static ResourceDictionary templateDic;
        /// <summary>
        /// Loads the style dictionary once for the whole type, so every instance takes its
        /// templates from this one shared dictionary.
        /// </summary>
        static CalculateAngle()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// The four expressions are kept as text and pasted verbatim into the generated Python
        /// inside float(...), so each one must evaluate to a number there.
        /// </summary>
        private string _Point1LonExpression = "";

        private string _Point1LatExpression = "";

        private string _Point2LonExpression = "";

        private string _Point2LatExpression = "";

        private VarInputMode _inputMode1 = VarInputMode.Manual;

        private VarInputMode _inputMode2 = VarInputMode.Manual;

        private VarInputMode _inputMode3 = VarInputMode.Manual;

        private VarInputMode _inputMode4 = VarInputMode.Manual;
        public string Point1LonExpression
        {
            get => _Point1LonExpression;
            set => SetProperty(ref _Point1LonExpression, value);
        }
        public string Point1LatExpression
        {
            get => _Point1LatExpression;
            set => SetProperty(ref _Point1LatExpression, value);
        }
        public string Point2LonExpression
        {
            get => _Point2LonExpression;
            set => SetProperty(ref _Point2LonExpression, value);
        }
        public string Point2LatExpression
        {
            get => _Point2LatExpression;
            set => SetProperty(ref _Point2LatExpression, value);
        }


        public VarInputMode InputMode1
        {
            get => _inputMode1;
            set => SetProperty(ref _inputMode1, value);
        }

        public VarInputMode InputMode2
        {
            get => _inputMode2;
            set => SetProperty(ref _inputMode2, value);
        }

        public VarInputMode InputMode3
        {
            get => _inputMode3;
            set => SetProperty(ref _inputMode3, value);
        }

        public VarInputMode InputMode4
        {
            get => _inputMode4;
            set => SetProperty(ref _inputMode4, value);
        }

        private VariableInfoModel _OutputVariableItem;
        [CloneParameter(CloneMode.DeepClone, 0)]
        public VariableInfoModel OutputVariableItem
        {
            get
            {
                // Lazily takes the first variable that GetVariables offers. With default arguments
                // that list always ends with the built-in output variable, so it is never empty
                // and First always finds an element.
                if (_OutputVariableItem == null)
                {
                    _OutputVariableItem = GetVariables().First();
                }
                return _OutputVariableItem;
            }
            set => SetProperty(ref _OutputVariableItem, value);
        }




        /// <summary>
        /// Snapshot of the editor's variable names, filled by GetVariablesName and read by
        /// GetVarNewName to keep the default output name unique. JsonIgnore keeps it out of the
        /// serialized state.
        /// </summary>
        [JsonIgnore]
        public List<string> varNames = new List<string>();

        /// <summary>
        /// Caches the first name that GetVarNewName picks, so later calls return that same name
        /// even if varNames changes.
        /// </summary>
        public string HistoryVarName = "";


        public CalculateAngle()
        {
            // The setting and complex setting views share one template. Because of the as cast, a
            // missing key leaves the property null instead of throwing.
            ViewTemplate = templateDic["CalculateAngleViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["CalculateAngleSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["CalculateAngleSettingTemplate"] as ControlTemplate;
            ComponentStyle = Core.Helpers.ComponentViewStyle.ExecComponent;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
            // Names are captured at construction, before this block's own variable exists, so its
            // default name is checked against the variables present at that moment.
            GetVariablesName();
        }

        public void GetVariablesName()
        {
            // Clearing first makes repeated calls replace the snapshot instead of appending
            // duplicates.
            varNames.Clear();
            var varlist = EditorStudioViewModel.Instance.GetVariables();
            foreach (var item in varlist)
            {
                varNames.Add(item.VariableName);
            }
        }

        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);

            // Only when built-in component variables are requested is one inner variable appended
            // to the base list. Its Guid comes from NewInterneVariableGuid, and its name comes
            // from GetVarNewName, which stays fixed after the first call.
            if (isBuiltIncomponent)
            {
                variables.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(),
                    VariableName = GetVarNewName("计算的地理坐标角度值"),
                    VariableValue = "",
                    VariableType = VariableType.DynamicType,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                    Description = this.DisplayName
                });
            }
            return variables;
        }

        /// <summary>
        /// Only the first call picks a name. Example: if varNames holds "X" and "X_1", the loop
        /// tries "X_1" and then "X_2", and returns "X_2". A name not in the list is used as it is.
        /// </summary>
        public string GetVarNewName(string name)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int Count = 0;
                if (!varNames.Contains(name))
                {
                    // A null name that is not found in the list becomes an empty string.
                    name = name ?? "";
                }
                else
                {
                    string old_name = name;
                    while (varNames.Contains(name))
                    {
                        Count++;
                        name = $"{old_name}_{Count}";
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var exportModel = new CalculateAngleModel();

            // The base export fills the common block fields into this CalculateAngleModel before
            // the angle-specific properties are set. The output is stored by its Guid, not by its
            // name.
            base.ExportProperties(exportModel);
            exportModel.Point1LonExpression = this.Point1LonExpression;
            exportModel.Point1LatExpression = this.Point1LatExpression;
            exportModel.Point2LonExpression = this.Point2LonExpression;
            exportModel.Point2LatExpression = this.Point2LatExpression;
            exportModel.OutpuVariableGuid = OutputVariableItem?.Guid;

            return exportModel;
        }



        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }


        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
            if (string.IsNullOrEmpty(Point1LonExpression) || string.IsNullOrEmpty(Point1LatExpression) || string.IsNullOrEmpty(Point2LonExpression) || string.IsNullOrEmpty(Point2LatExpression))
            {
                this.ErrorText = "未输入点信息";
            }
            // This check runs after the point check, so when both fail the missing-variable
            // message replaces the missing-point message. The final text is handed to the base
            // check.
            if (OutputVariableItem == null)
            {
                this.ErrorText = "未选择变量";
            }
            return base.CheckError(this.ErrorText);
        }

        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var list = base.GetVariableChangeList(Keys);
            // Adds the output variable's Guid to the base entries, reporting it as a variable this
            // block changes.
            if (!string.IsNullOrEmpty(OutputVariableItem?.Guid))
            {
                list.Add(OutputVariableItem?.Guid);
            }
            return list;
        }

        public override List<Interfaces.ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Each call builds a fresh ResourceService from the given exported model.
            var resourceService = new ResourceService(DataModel);

            return new List<Interfaces.ICodeResourceService>() { resourceService };
        }

        public class ResourceService : Interfaces.IPyCodeResourceService
        {
            private CalculateAngleModel _calculateangleModel;
            private List<LibResourceModel> _libResourceModels = new List<LibResourceModel>();


            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            public ResourceService(ElementModel elementModel)
            {
                _calculateangleModel = new CalculateAngleModel();
                // Copies every key of the exported model onto the same-named property of a new
                // CalculateAngleModel, which reverses ExportProperties on the generator side.
                foreach (var key in elementModel.Keys)
                {
                    ObjHelper.SetProperty(_calculateangleModel, key, elementModel[key]);
                }
                // The snippet calls math.cos and math.atan2 and reads math.pi, so the math module
                // is declared as a dependency in both lists.
                LibResourceModels.Add(new LibResourceModel(LibTypeEnum.ThirdLib, "math", ImportTypeEnum.Import, null, null));

                DependentLibs.Add(new PythonLibResource(new LibResourceModel(LibTypeEnum.ThirdLib, "math", ImportTypeEnum.Import, null, null)));

            }

            public List<LibResourceModel> LibResourceModels
            {
                get { return _libResourceModels; }
                set { _libResourceModels = value; }
            }

            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            public Interfaces.CodeGenerator.BlockResourceModel GetBlockResourceModel(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                // Without a code management service the output variable's name cannot be resolved,
                // so only the block's Guid and Name are returned, with no code.
                if (varManageService == null)
                {
                    return new Interfaces.CodeGenerator.BlockResourceModel(_calculateangleModel.Guid, _calculateangleModel.Name);
                }
                else
                {
                    // If any expression or the output Guid is empty, an error notification is
                    // shown and the same code-less block is returned. Otherwise the snippet is
                    // indented one level.
                    if (string.IsNullOrEmpty(_calculateangleModel.Point1LonExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.Point1LatExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.Point2LonExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.Point2LatExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.OutpuVariableGuid)
                        )
                    {
                        HandyControl.Controls.Growl.Error("参数不全");
                        return new Interfaces.CodeGenerator.BlockResourceModel(_calculateangleModel.Guid, _calculateangleModel.Name);
                    }

                    var code = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                    return new Interfaces.CodeGenerator.BlockResourceModel(_calculateangleModel.Guid, _calculateangleModel.Name, code);
                }
            }

            /// <summary>
            /// Returns no import text. The math dependency is declared through LibResourceModels
            /// and DependentLibs instead.
            /// </summary>
            public string GetImportCodeSnippet(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                return string.Empty;
            }

            public string GetLogicCodeSnippet(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                if (string.IsNullOrEmpty(_calculateangleModel.Point1LonExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.Point1LatExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.Point2LonExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.Point2LatExpression) ||
                        string.IsNullOrEmpty(_calculateangleModel.OutpuVariableGuid)
                        )
                {
                    HandyControl.Controls.Growl.Error("参数不全");
                }


                // The output Guid is resolved to the variable name that the service assigns, and
                // that name becomes the target of the final assignment.
                string outputvarName = varManageService.GetVarName(_calculateangleModel.OutpuVariableGuid);
                return GetCalculateAngleCode(_calculateangleModel.Point1LonExpression, _calculateangleModel.Point1LatExpression, _calculateangleModel.Point2LonExpression, _calculateangleModel.Point2LatExpression, outputvarName);
            }
            /// <summary>
            /// temp1 is the longitude difference scaled by the cosine of P2's latitude, and temp2
            /// is the latitude difference. Both are multiplied by the same factor, so atan2 depends
            /// only on their ratio and signs. It gives radians between -pi and pi, measured from
            /// the latitude axis toward the longitude axis. Example: P1 (0, 0) and P2 at lon 1, lat
            /// 0 give temp1 = 111000, temp2 = 0 and a = pi/2 ≈ 1.5708. Lines starting with # are
            /// Python comments and do not run.
            /// </summary>
            private string GetCalculateAngleCode(string lonP1str, string latP1str, string lonP2str, string latP2str, string outputvarName)
            {
                return $@"
lonP1 = float({lonP1str})
latP1 = float({latP1str})
latP2 = float({latP2str})
lonP2 = float({lonP2str})
#a = math.atan(111*1000*(math.cos(latP2*math.pi/180)*(lonP2-lonP1)))/(111*1000*(latP2-latP1))
#temp1 = 111*1000* math.cos( math.cos((latP2*math.pi/180))*(lonP2-lonP1))
temp1 = 111*1000* math.cos(latP2 * math.pi / 180) * (lonP2 - lonP1)
temp2 = 111*1000*(latP2-latP1)
a= math.atan2(temp1, temp2)
#a = float('%.4f' % a)
{outputvarName}=a
";
            }
        }
    }
}
