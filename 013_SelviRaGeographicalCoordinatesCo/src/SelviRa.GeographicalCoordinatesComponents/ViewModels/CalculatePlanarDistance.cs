/*
 * A linkable editor component that produces Python code for the planar distance between two
 * geographic points. The view model keeps four coordinate expressions as text and an output
 * variable, ExportProperties copies them into a CalculatePlanarDistanceModel, and ResourceService
 * rebuilds such a model from an ElementModel's keys to emit the code. The output variable defaults
 * to the first entry of GetVariables, whose override appends an inner variable named so it differs
 * from every entry in varNames. The constructor fills varNames, and the chosen name is cached in
 * HistoryVarName, so later GetVariables calls reuse it.
 */
using SelviRa.Core.Helpers;
using SelviRa.GeographicalCoordinatesComponents.Models.ExportModel;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.ViewMdoels;
using HandyControl.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VarInfo = SelviRa.Model.InnerModel.VariableModel.VariableInfoModel;
using SelviRa.Toolkit.Interfaces;

namespace SelviRa.GeographicalCoordinatesComponents.ViewModels
{
    public class CalculatePlanarDistance:InvokableBase
    {

        /// <summary>
        /// Names of variables already known to the editor, gathered by GetVariablesName and used by
        /// GetVarNewName to keep the inner variable's name unique; JsonIgnore keeps the list out of
        /// serialized data.
        /// </summary>
        [JsonIgnore]
        public List<string> varNames=new List<string>();    
        

        ///当前配套样式的Uri
        private const string TemplateUri = "pack://application:,,,/SelviRa.GeographicalCoordinatesComponents;component/Resource/Styles/GeographicalCoordinatesComponentsStyles.xaml";
        ///当前配套样式资源字典
        static ResourceDictionary templateDic;


        /// <summary>
        /// Each input mode starts as Manual and is stored through SetProperty, like the other
        /// bindable properties.
        /// </summary>
        private VarInputMode _inputMode1 = VarInputMode.Manual;
        public VarInputMode InputMode1
        {
            get
            {
                return _inputMode1;
            }
            set
            {
                SetProperty(ref _inputMode1, value);
            }
        }
        private VarInputMode _inputMode2 = VarInputMode.Manual;
        public VarInputMode InputMode2
        {
            get
            {
                return _inputMode2;
            }
            set
            {
                SetProperty(ref _inputMode2, value);
            }
        }
        private VarInputMode _inputMode3 = VarInputMode.Manual;
        public VarInputMode InputMode3
        {
            get
            {
                return _inputMode3;
            }
            set
            {
                SetProperty(ref _inputMode3, value);
            }
        }
        private VarInputMode _inputMode4 = VarInputMode.Manual;
        public VarInputMode InputMode4
        {
            get
            {
                return _inputMode4;
            }
            set
            {
                SetProperty(ref _inputMode4, value);
            }
        }
        /// <summary>
        /// Caches the inner variable name once GetVarNewName has chosen one; while it is non-empty,
        /// GetVarNewName returns it unchanged, whatever name is passed in.
        /// </summary>
        public string HistoryVarName = "";

        /// <summary>
        /// The four coordinate expressions start empty, and CheckError reports them until all are
        /// filled; they are exported as text and later placed inside float(...) in the generated
        /// Python.
        /// </summary>
        private string _Point1LonExpression = "";

        public string Point1LonExpression
        {
            get
            {
                return _Point1LonExpression;
            }
            set
            {
                SetProperty(ref _Point1LonExpression, value);
            }
        }
        private string _Point1LatExpression = "";

        public string Point1LatExpression
        {
            get
            {
                return _Point1LatExpression;
            }
            set
            {
                SetProperty(ref _Point1LatExpression, value);
            }
        }

        private string _Point2LonExpression = "";

        public string Point2LonExpression
        {
            get
            {
                return _Point2LonExpression;
            }
            set
            {
                SetProperty(ref _Point2LonExpression, value);
            }
        }
        private string _Point2LatExpression = "";

        public string Point2LatExpression
        {
            get
            {
                return _Point2LatExpression;
            }
            set
            {
                SetProperty(ref _Point2LatExpression, value);
            }
        }


        private VarInfo _OutputVariableItem;

        /// <summary>
        /// DeepClone marks this property for deep copying when the component is cloned; the getter
        /// picks a default the first time it is read while still null.
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public VarInfo OutputVariableItem
        {
            get
            {
                // Reads in CheckError, ExportProperties and GetVariableChangeList all go through
                // this getter, so any of them can trigger this default selection.
                if (_OutputVariableItem == null)
                {
                    _OutputVariableItem = GetVariables().First();
                }

                return _OutputVariableItem;
            }
            set
            {
                SetProperty(ref _OutputVariableItem, value);
            }
        }

        /// <summary>
        /// Loads the shared style dictionary once for the type, before any instance constructor
        /// reads templates from it.
        /// </summary>
        static CalculatePlanarDistance()
        {
            //加载链接时使用的样式资源
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        public CalculatePlanarDistance()
        {
            // Templates are looked up by key in the shared dictionary; the as cast leaves a
            // property null if the entry is not a ControlTemplate.
            ViewTemplate = templateDic["CalculatePlanarDistanceViewTemplate"] as ControlTemplate;//组件主内容模板赋值
            SettingTemplate = templateDic["CalculatePlanarDistanceSettingTemplate"] as ControlTemplate;//组件设置内容模板赋值
            // The complex setting view reuses the same template key as the ordinary setting view.
            ComplexSettingTemplate = templateDic["CalculatePlanarDistanceSettingTemplate"] as ControlTemplate;

            ComponentStyle = ComponentViewStyle.Cuff;//显示样式
            IsLink = true;//是否是链接层组件
            IsResize = false;//是否允许改变大小
            IsShowBorder = true;//是否显示边框
            IsUnique = false;//是否单一实例


            // Filling varNames here lets the first GetVarNewName call see the existing names; with
            // an empty list, the base name would be kept as is and then cached.
            GetVariablesName();
        }
        /// <summary>
        /// Rebuilds varNames from scratch out of the editor-wide variable list, so repeated calls
        /// do not pile up duplicates.
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            var variables = EditorStudioViewModel.Instance.GetVariables(true, true);
            //其他组件内部变量列表
            foreach (var varItem in variables)
            {
                varNames.Add(varItem.VariableName);
            }
        }
        /// <summary>
        /// Extends the inherited list with this component's single inner output variable, but only
        /// when built-in component variables are requested.
        /// </summary>
        public override List<VarInfo> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<VarInfo> variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                // Each call builds a new VarInfo, but its name comes from GetVarNewName and so
                // stays the same once HistoryVarName is set; FatherId, Region and DisplayName (as
                // Description) are copied from this component.
                variables.Add(new VarInfo { Guid = NewInterneVariableGuid(1), VariableName = GetVarNewName($"计算的地理坐标距离"), VariableValue = "", VariableType = VariableType.DynamicType, Region = Region, VariableSource = VariableSourceEnum.InnerVariable,FatherId=this.FatherId,Description=this.DisplayName });



            }
            return variables;
        }


        /// <summary>
        /// Makes the name unique against varNames by appending _1, _2 and so on; for example, with
        /// both the base name and base_1 taken, count reaches 2 and base_2 is returned and cached.
        /// </summary>
        public string GetVarNewName(string name)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int count = 0;

                if (varNames.Contains(name))
                {
                    string newname = name;
                    while (varNames.Contains(newname))
                    {
                        count++;
                        newname = $"{name}_{count}";
                    }
                    name = newname;
                }
                else
                {
                    // A null name becomes empty; an empty result is stored, but because it is
                    // empty it is worked out again on the next call.
                    name = name ?? "";
                }

                HistoryVarName = name;

            }
            return HistoryVarName;
        }
        /// <summary>
        /// 导出时会调用此函数，在此函数中实现各属性导出
        /// </summary>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The dataModel argument is not used: a fresh CalculatePlanarDistanceModel is always
            // built and passed to base.ExportProperties first, before the coordinate fields are
            // set.
            CalculatePlanarDistanceModel exportModel = new CalculatePlanarDistanceModel();
            base.ExportProperties(exportModel);
            exportModel.Point1LonExpression = this.Point1LonExpression;
            exportModel.Point1LatExpression = this.Point1LatExpression;


            exportModel.Point2LonExpression = this.Point2LonExpression;
            exportModel.Point2LatExpression = this.Point2LatExpression;
            // Reading OutputVariableItem here may first select the default variable, so the
            // exported Guid is set whenever that selection succeeds.
            exportModel.OutpuVariableGuid = this.OutputVariableItem?.Guid;
            return exportModel;
        }


        /// <summary>
        /// 遗传检查此组件是否错误，错误原因需要实现赋值给ErrorText属性
        /// </summary>
        /// <returns></returns>
        public override string CheckError(string ErrorText = null)
        {
            // The error text is reset first, so a problem reported earlier clears once it is
            // fixed.
            this.ErrorText = "";
            if (string.IsNullOrEmpty(Point1LonExpression) || string.IsNullOrEmpty(Point1LatExpression) || string.IsNullOrEmpty(Point2LonExpression) || string.IsNullOrEmpty(Point2LatExpression))
            {
                this.ErrorText = "未输入信息";
            }
            // Checked last, so when both checks fail, the variable message replaces the
            // missing-input message before it is handed to base.CheckError.
            if (OutputVariableItem == null)
            {
                this.ErrorText = "未选择变量";
            }

            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// base.GetVariableChangeList方法为通用方法，此方法将所有变量列表返回，用于自己组件中对组件内部变量变动时使用
        /// </summary>
        /// <param name="Keys"></param>
        /// <returns></returns>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            // Adds the output variable's Guid to the inherited list, skipping it when the Guid is
            // null or empty.
            var result = base.GetVariableChangeList(Keys);
            if (!string.IsNullOrEmpty(OutputVariableItem?.Guid))
            {

                result.Add(OutputVariableItem?.Guid);
            }


            return result;
        }

        /// <summary>
        /// 搜索时调用的方法
        /// </summary>
        /// <param name="Keyword"></param>
        /// <returns></returns>
        public override bool Search(string Keyword)
        {

            // No fields specific to this component are searched; matching is left to the base
            // implementation.
            return base.Search(Keyword);
        }

        /// <summary>
        /// 检查与当前组件是否可以相互链接的方法,如果存在连接功能需要编写此方法
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {


            // Link and passive-link checks add no rules of their own for this component.
            return base.CheckLinkTarget(item);
        }
        /// <summary>
        /// 检查当前组件能否创建被动链接,如果存在连接功能需要编写此方法
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {

            return base.CheckPassiveLink(item);
        }

        /// <summary>
        /// 旧数据迁移函数
        /// </summary>
        /// <param name="DataModel"></param>
        /// <returns></returns>
        public override bool SynchronousData(SynchronousModel DataModel)
        {


            // This component has no old-data migration of its own.
            return base.SynchronousData(DataModel);
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Code generation for this component uses exactly one resource service, built from the
            // exported data.
            ResourceService resourceService = new ResourceService(DataModel);
            return new List<ICodeResourceService> { resourceService };
        }



        /// <summary>
        /// Rebuilds the component's exported data and turns it into a Python code block that
        /// evaluates both points and assigns the distance to the output variable.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {


            private CalculatePlanarDistanceModel _dataModel;

            private List<LibResourceModel> _libResourceModels = new List<LibResourceModel>();
            /// <summary>
            /// 代码生成过程中,当前组件代码依赖的库列表
            /// </summary>
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            public ResourceService(ElementModel elementModel)
            {
                _dataModel = new CalculatePlanarDistanceModel();
                // Each key of the ElementModel is set by name on the new model through
                // ObjHelper.SetProperty, so keys are expected to match
                // CalculatePlanarDistanceModel property names, including OutpuVariableGuid.
                foreach (var key in elementModel.Keys)
                {
                    ObjHelper.SetProperty(_dataModel, key, elementModel[key]);
                }
                // The math module is declared as a dependency here, while GetImportCodeSnippet
                // returns an empty string; the generated code relies on math.sqrt, math.pow,
                // math.cos and math.pi.
                DependentLibs.Add(new PythonLibResource(new LibResourceModel(LibTypeEnum.ThirdLib, "math")));
            }

            /// <summary>
            /// 附加的依赖对象
            /// </summary>
            public List<LibResourceModel> LibResourceModels
            {
                get => _libResourceModels;
                set => _libResourceModels = value;
            }
            /// <summary>
            /// Returns a new empty list on each read; this service declares no internal variables.
            /// </summary>
            public List<VarInfo> InternalVariables => new List<VarInfo>();


            /// <summary>
            /// 代码生成是调用
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // An empty block carrying only the Guid and Name is the result whenever code
                // cannot be produced.
                var blockResourceModel = new BlockResourceModel(_dataModel.Guid, _dataModel.Name);

                if (varManageService == null)
                {
                    return blockResourceModel;
                }
                if (string.IsNullOrEmpty(_dataModel.Point1LonExpression) || string.IsNullOrEmpty(_dataModel.Point1LatExpression) || string.IsNullOrEmpty(_dataModel.Point2LonExpression) || string.IsNullOrEmpty(_dataModel.Point2LatExpression) ||  string.IsNullOrEmpty(_dataModel.OutpuVariableGuid))
                {
                    // Any missing coordinate expression or output Guid raises a HandyControl error
                    // notification and returns the empty block instead of partial code.
                    Growl.Error( "参数不全");
                    return blockResourceModel;
                }


                // The management service indents the snippet one level before it is wrapped in the
                // final block.
                var code = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);

                return new BlockResourceModel(_dataModel.Guid, _dataModel.Name, code);
            }

            /// <summary>
            /// 生成导包代码
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return string.Empty;
            }

            /// <summary>
            /// 生成逻辑代码
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {

                // Turns the stored output Guid into the variable name used in the generated code.
                var outputvarName = varManageService.GetVarName(_dataModel.OutpuVariableGuid);

                return GetCalculatePlanarDistanceCode(_dataModel.Point1LonExpression, _dataModel.Point1LatExpression, _dataModel.Point2LonExpression, _dataModel.Point2LatExpression,outputvarName);
            }

            /// <summary>
            /// Each expression is inserted verbatim inside float(...), so it must be a Python
            /// expression that converts to a number.
            /// </summary>
            private string GetCalculatePlanarDistanceCode(string lonP1str, string latP1str, string lonP2str, string latP2str, string outputvarName)
            {
                // Uses a flat approximation of 111 km per degree, scales the longitude difference
                // by the cosine of the second latitude, and takes the Euclidean length in metres;
                // for example, from (lon 0, lat 60) to (lon 1, lat 60), temp1 = 1*111000*0.5 =
                // 55500 and temp2 = 0, so d = 55500. The rounding line is a Python comment, so d
                // is assigned unrounded.
                return $@"
lonP1 = float({lonP1str})
latP1 = float({latP1str})
latP2 = float({latP2str})
lonP2 = float({lonP2str})
d = math.sqrt(math.pow((math.cos(latP2/180*math.pi)*111*1000*((lonP2-lonP1))),2)+math.pow((111*1000*(latP2-latP1)),2))
temp1 =(lonP2-lonP1) * 111 * 1000 * math.cos(latP2 / 180 * math.pi)
temp2 = 111*1000*(latP2-latP1)
d=math.sqrt(math.pow(temp1,2) + math.pow(temp2,2))
#d= float('%.4f' % d)
{outputvarName} = d
";





            }



        }
    }


}
