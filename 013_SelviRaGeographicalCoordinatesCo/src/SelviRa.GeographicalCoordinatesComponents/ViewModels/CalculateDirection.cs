/*
 * Defines a flowchart component that emits Python code to compute a heading angle between two
 * points and store it in a chosen output variable. Each point is given as longitude, latitude and
 * altitude expressions. The view model holds the six expression strings and the output variable,
 * checks them in CheckError and writes them into a CalculateDirectionModel in ExportProperties.
 * GetCodeResourceServices passes that exported data to the nested ResourceService. The service
 * rebuilds a typed model from the data's keys and, in GetBlockResourceModel, splices the
 * expressions into a Python template indented one level. The math library is declared as a
 * dependency because the template calls math.sin, math.cos and math.atan.
 */
using SelviRa.Core.Helpers;
using SelviRa.GeographicalCoordinatesComponents.Models.ExportModel;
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
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.GeographicalCoordinatesComponents.ViewModels
{
    /// <summary>
    /// 航向角解析
    /// </summary>
    public class CalculateDirection : InvokableBase
    {
        private const string TemplateUri =
        "pack://application:,,,/SelviRa.GeographicalCoordinatesComponents;component/Resource/Styles/GeographicalCoordinatesComponentsStyles.xaml";
        /// <summary>
        /// Loaded once per type from the pack URI and shared by every instance, so each constructor
        /// only looks up keys instead of parsing the XAML again.
        /// </summary>
        static ResourceDictionary templateDic = new ResourceDictionary()
        {
            Source = new Uri(TemplateUri),
        };
        public CalculateDirection()
        {
            // The lookups use `as`, so a missing key or a resource that is not a ControlTemplate
            // leaves the template null instead of throwing. The setting and complex-setting views
            // both use the same CalculateDirectionSettingTemplate entry.
            ViewTemplate = templateDic["CalculateDirectionViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["CalculateDirectionSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["CalculateDirectionSettingTemplate"] as ControlTemplate;
            ComponentStyle =
                ComponentViewStyle.ImageAndText;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
        }
        /// <summary>
        /// Six input modes, each starting as Manual and raising change notification through
        /// SetProperty like the other bound properties here.
        /// </summary>
        VarInputMode _inputMode1 = VarInputMode.Manual;
        public VarInputMode InputMode1
        {
            get => _inputMode1;
            set => SetProperty(ref _inputMode1, value);

        }

        VarInputMode _inputMode2 = VarInputMode.Manual;
        public VarInputMode InputMode2
        {
            get => _inputMode2;
            set => SetProperty(ref _inputMode2, value);

        }
        VarInputMode _inputMode3 = VarInputMode.Manual;
        public VarInputMode InputMode3
        {
            get => _inputMode3;
            set => SetProperty(ref _inputMode3, value);

        }
        VarInputMode _inputMode4 = VarInputMode.Manual;
        public VarInputMode InputMode4
        {
            get => _inputMode4;
            set => SetProperty(ref _inputMode4, value);

        }
        VarInputMode _inputMode5 = VarInputMode.Manual;
        public VarInputMode InputMode5
        {
            get => _inputMode5;
            set => SetProperty(ref _inputMode5, value);

        }
        VarInputMode _inputMode6 = VarInputMode.Manual;

        public VarInputMode InputMode6
        {
            get => _inputMode6;
            set => SetProperty(ref _inputMode6, value);

        }

        /// <summary>
        /// 1.输入经度
        /// </summary>
        string _Point1LonExpression = "";

        public string Point1LonExpression
        {
            get => _Point1LonExpression;
            set => SetProperty(ref _Point1LonExpression, value);
        }
        /// <summary>
        /// 2.输入纬度
        /// </summary>
        string _Point1LatExpression = "";

        public string Point1LatExpression
        {
            get => _Point1LatExpression;
            set => SetProperty(ref _Point1LatExpression, value);
        }
        /// <summary>
        /// 3.输入高度
        /// </summary>
        public string _Point1AltExpression = "";

        public string Point1AltExpression
        {
            get => _Point1AltExpression;
            set => SetProperty(ref _Point1AltExpression, value);
        }

        /// <summary>
        /// 4.输入经度
        /// </summary>
        string _Point2LonExpression = "";

        public string Point2LonExpression
        {
            get => _Point2LonExpression;
            set => SetProperty(ref _Point2LonExpression, value);
        }
        /// <summary>
        ///5.输入纬度
        /// </summary>
        string _Point2LatExpression = "";

        public string Point2LatExpression
        {
            get => _Point2LatExpression;
            set => SetProperty(ref _Point2LatExpression, value);
        }
        /// <summary>
        ///6.输入高度
        /// </summary>
        public string _Point2AltExpression = "";

        public string Point2AltExpression
        {
            get => _Point2AltExpression;
            set => SetProperty(ref _Point2AltExpression, value);
        }

        /// <summary>
        /// 输出变量
        /// </summary>
        VariableInfoModel _OutputVariableItem;

        /// <summary>
        /// Only this item's Guid is exported, and a null item exports a null OutpuVariableGuid.
        /// CheckError and GetBlockResourceModel both treat that as incomplete input.
        /// </summary>
        public VariableInfoModel OutputVariableItem
        {
            get => _OutputVariableItem;
            set => SetProperty(ref _OutputVariableItem, value);
        }


        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // A new CalculateDirectionModel is always built and returned. base.ExportProperties
            // fills the shared element fields into it first, then the six expressions and the
            // output GUID are copied over.
            CalculateDirectionModel model = new CalculateDirectionModel();
            base.ExportProperties(model);
            model.Point1LonExpression = Point1LonExpression;
            model.Point1LatExpression = Point1LatExpression;
            model.Point1AltExpression = Point1AltExpression;
            model.Point2LonExpression = Point2LonExpression;
            model.Point2LatExpression = Point2LatExpression;
            model.Point2AltExpression = Point2AltExpression;
            model.OutpuVariableGuid = this.OutputVariableItem?.Guid;


            return model;
        }


        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="Keyword"></param>
        /// <returns></returns>
        public override bool Search(string Keyword)
        {
            // Search and the link and synchronization checks below add nothing and hand the call
            // straight to InvokableBase.
            return base.Search(Keyword);
        }

        /// <summary>
        /// 检查是否接收Item作为链接目标
        /// </summary>
        public override bool CheckLinkTarget(Toolkit.Interfaces.ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        /// <summary>
        /// 检查是否接受作为被动链接发起方
        /// </summary>
        public override bool CheckPassiveLink(Toolkit.Interfaces.ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        /// <summary>
        /// 与设计后端数据同步
        /// </summary>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        /// <summary>
        /// 检查错误
        /// </summary>
        /// <param name="ErrorText">上一次检查时的错误信息</param>
        /// <returns></returns>
        public override string CheckError(string ErrorText = null)
        {
            // Cleared first so that a message from an earlier check does not remain once the
            // inputs are complete.
            this.ErrorText = "";
            // All six expressions are required, including both altitudes. Whitespace-only text
            // passes, because only null or empty is tested.
            if (string.IsNullOrEmpty(Point1LonExpression) || string.IsNullOrEmpty(Point1LatExpression) || string.IsNullOrEmpty(Point2LonExpression) || string.IsNullOrEmpty(Point2LatExpression) || string.IsNullOrEmpty(Point1AltExpression) || string.IsNullOrEmpty(Point2AltExpression))
            {
                this.ErrorText = "未输入信息";
            }
            // This test runs after the expression test, so when both are missing the message
            // reported is the one about the variable.
            if (OutputVariableItem == null)
            {
                this.ErrorText = "未选择变量";
            }
            // The base receives the message built here, which is empty when nothing is wrong.
            return base.CheckError(this.ErrorText);
        }
        /// <summary>
        /// 获取变量实时值信息
        /// </summary>
        /// <param name="Keys">变量中用于显示变量实时值的键</param>
        /// <returns>变量实时值列表</returns>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            List<string> result = base.GetVariableChangeList(Keys);
            // The output variable's GUID is added to the base list only when one is set, so the
            // block's result is included among the live values.
            if (!string.IsNullOrEmpty(OutputVariableItem?.Guid))
            {
                result.Add(OutputVariableItem?.Guid);
            }
            return result;
        }


        /// <summary>
        /// 获取代码生产服务，用于生成模块所需代码
        /// </summary>
        /// <param name="DataModel"></param>
        /// <returns></returns>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Exactly one code service is returned per element, and it works from the exported
            // data rather than from this view model's live properties.
            ResourceService service = new ResourceService(DataModel);
            return new List<ICodeResourceService> { service };
        }
        /// <summary>
        /// 生成资源代码服务
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            private List<LibResourceModel> _libResourceModels = new();
            private CalculateDirectionModel _dataModel;
            public List<LibResource> DependentLibs { get; set; } = new();
            /// <summary>
            /// Copies every key of the incoming element model onto a new CalculateDirectionModel
            /// through SetProperty, so the template reads the same property names that
            /// ExportProperties wrote.
            /// </summary>
            public ResourceService(ElementModel elementModel)
            {
                _dataModel = new CalculateDirectionModel();
                foreach (var key in elementModel.Keys)
                {
                    _dataModel.SetProperty(key, elementModel[key]);
                }
                // The math library is registered in both lists because the generated Python calls
                // math functions and GetImportCodeSnippet emits no import text.
                LibResourceModels.Add(new LibResourceModel(LibTypeEnum.ThirdLib, "math"));
                DependentLibs.Add(new PythonLibResource(new LibResourceModel(LibTypeEnum.ThirdLib, "math")));//math



            }

            public List<LibResourceModel> LibResourceModels
            {
                get => _libResourceModels;
                set => _libResourceModels = value;
            }

            /// <summary>
            /// Returns a new empty list on each read, so no internal variables are reported, even
            /// though the template assigns helper names such as Xft and Heading.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();


            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code manager, or with any input missing, the returned block keeps only
                // its Guid and Name and carries no code.
                BlockResourceModel result = new(_dataModel.Guid, _dataModel.Name);
                if (varManageService == null)
                {
                    return result;
                }
                if (string.IsNullOrEmpty(_dataModel.Point1LonExpression)
                || string.IsNullOrEmpty(_dataModel.Point1LatExpression)
                || string.IsNullOrEmpty(_dataModel.Point1AltExpression)
                || string.IsNullOrEmpty(_dataModel.Point2LonExpression)
                || string.IsNullOrEmpty(_dataModel.Point2LatExpression)
                || string.IsNullOrEmpty(_dataModel.Point2AltExpression)
                ||string.IsNullOrEmpty(_dataModel.OutpuVariableGuid))
                {
                    // Also shows a HandyControl error notification, so an incomplete block is
                    // reported during code generation and not only through CheckError.
                    Growl.Error("参数不全");
                    return result;
                }
                // The snippet is indented one level so it sits inside the enclosing Python block.
                var code = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                result = new(_dataModel.Guid, _dataModel.Name, code);
                return result;
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return string.Empty;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // The output GUID is resolved to the variable's name in the generated program. The
                // expressions are inserted verbatim, so each must already be valid Python.
                var varoutputname = varManageService.GetVarName(_dataModel.OutpuVariableGuid);
                return GetCalculateDirectionCode(_dataModel.Point1LonExpression, _dataModel.Point1LatExpression, _dataModel.Point1AltExpression, _dataModel.Point2LonExpression, _dataModel.Point2LatExpression, _dataModel.Point2AltExpression, varoutputname);
            }

            /// <summary>
            /// The template's if statements are independent, so a later match overrides an earlier
            /// one. Xft &gt; 0 uses atan(Zft/Xft) directly, and Xft &lt; 0 shifts it by plus or
            /// minus PI: Xft = -1 with Zft = 1 gives atan(-1) + PI, about 2.356. After that, Xft ==
            /// 0 or equal latitudes force plus or minus PI/2 by the sign of Zft, and identical
            /// points finally force 0.
            /// </summary>
            private string GetCalculateDirectionCode(string lonP1, string latP1, string altP1, string lonP2, string latP2, string altP2, string outputvarName)
            {
                // Altitudes are wrapped in parentheses before subtracting so compound expressions
                // keep their meaning. With altP1 "h-1" and altP2 "h+5" the result is (h+5) - (h-1)
                // = 6, where the bare text would give h+5-h-1 = 4. Angles go straight into
                // math.sin and math.cos, which take radians.
                return $@"
latFrom = {latP1}
lonFrom = {lonP1}
latTo ={latP2}
lonTo = {lonP2}
tgtToAlt = ({altP2}) - ({altP1})
PI = 3.14159265358979323846
EarthR = 6378245.0
EarthE = 298.246964
Xft = (EarthR*(1 - (1 / EarthE)*math.sin(latTo)*math.sin(latTo)) + tgtToAlt)*(math.cos(latFrom)*math.sin(latTo) - math.sin(latFrom)*math.cos(latTo)*math.cos(lonTo - lonFrom))
Zft = (EarthR*(1 - (1 / EarthE)*math.sin(latTo)*math.sin(latTo)) + tgtToAlt)*math.cos(latTo)*math.sin(lonTo - lonFrom)
if (Xft>0):
    Heading=math.atan(Zft/Xft)
if ((Xft<0) and (Zft>=0)):
    Heading=math.atan(Zft/Xft)+PI
if((Xft<0) and (Zft<0)):
    Heading=math.atan(Zft/Xft)-PI
if (((Xft==0) and (Zft>=0)) or ((Zft>=0) and (latFrom==latTo))):
    Heading=PI/2
if (((Xft==0) and (Zft<0)) or ((Zft<0) and (latFrom==latTo))):
    Heading=-PI/2
if((latFrom==latTo) and (lonFrom==lonTo)):
    Heading=0
{outputvarName} = Heading
";
            }

        }


    }
}
