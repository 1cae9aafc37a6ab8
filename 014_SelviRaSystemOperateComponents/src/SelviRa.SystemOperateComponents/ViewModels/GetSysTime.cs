/*
 * Defines a design-surface component whose generated Python stores the current time, in
 * milliseconds, into an output variable. The view model creates one internal output variable and
 * names it so that it does not clash with names already in the editor. It exports that variable's
 * guid into a GetSysTimeModel. The nested ResourceService rebuilds that model from the exported
 * keys, emits a single assignment line, and declares a dependency on Python's time module.
 */
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.SystemOperateComponents.Models.ExportModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.SystemOperateComponents.ViewModels
{
    public class GetSysTime : InvokableBase
    {
        #region 资源与变量
        const string TemplateUri = "pack://application:,,,/SelviRa.SystemOperateComponents;component/Resource/Styles/SystemOperateComponentsStyles.xaml";
        /// <summary>
        /// Shared by all instances and loaded once by the static constructor, so each instance
        /// constructor only looks templates up by key.
        /// </summary>
        static ResourceDictionary templateDic;
        private VariableInfoModel _OutputVariableItem;

        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel OutputVariableItem
        {
            get
            {
                // Built on first read. GetVariables(true, true) always appends the system-time
                // variable, so First() has at least one entry to return. If the base list supplies
                // entries, its first entry is the one taken.
                if (_OutputVariableItem == null)
                {
                    _OutputVariableItem = GetVariables(true, true).First();
                }

                return _OutputVariableItem;
            }
            set => SetProperty(ref _OutputVariableItem, value);
        }
        #endregion
        #region 方法
        /// <summary>
        /// The output variable is appended only when built-in component variables are requested.
        /// Its name comes from GetVarNewName, so repeated calls produce the same name.
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var vars = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                //只输出
                vars.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("系统时间"),
                    VariableValue = "",
                    VariableType = VariableType.Int,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = DisplayName
                });
            }
            return vars;
        }

        /// <summary>
        /// Names of the variables already in the editor, refilled by GetVariablesName and left out
        /// of JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<string> varNames = new List<string>();

        /// <summary>
        /// Caches the chosen name. Once it is set, GetVarNewName returns it whatever argument is
        /// passed, which keeps the variable name stable across calls.
        /// </summary>
        public string HistoryVarName = "";
        public string GetVarNewName(string name)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                var i = 0;
                if (!varNames.Contains(name))
                {
                    // A null name that is not in the list is kept as an empty string.
                    name = name ?? "";
                }
                else
                {
                    var oldName = name;
                    // Appends increasing suffixes until a name is free. For example, if "x" and
                    // "x_1" are taken, the loop tries x_1, then x_2, and returns "x_2".
                    while (varNames.Contains(name))
                    {
                        i++;
                        name = $"{oldName}_{i}";
                    }
                }

                HistoryVarName = name;
            }


            return HistoryVarName;
        }
        #endregion


        #region 方法

        static GetSysTime()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        public GetSysTime()
        {
            ViewTemplate = templateDic["GetSysTimeViewTemplate"] as ControlTemplate;
            // The setting and complex setting views share one template key.
            SettingTemplate = templateDic["GetSysTimeSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["GetSysTimeSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.Decoration;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
            // Takes a snapshot of the existing names before OutputVariableItem first calls
            // GetVarNewName. This reads EditorStudioViewModel.Instance, so that singleton must
            // exist when the component is constructed.
            GetVariablesName();
        }

        /// <summary>
        /// 获取已有变量命名
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            foreach (var variable in EditorStudioViewModel.Instance.GetVariables(true, true))
            {
                varNames.Add(variable.VariableName);
            }
        }

        /// <summary>
        /// The dataModel argument is not used. A fresh GetSysTimeModel is filled by the base and
        /// then given the output guid, which ResourceService later reads back.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var model = new GetSysTimeModel();
            base.ExportProperties(model);

            // Reading OutputVariableItem creates the output variable here if none has been set
            // yet.
            model.OutputVariableGuid = OutputVariableItem?.Guid;
            return model;
        }

        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var list = base.GetVariableChangeList(Keys);

            // The output guid is added to the base keys only when it is non-empty.
            if (!string.IsNullOrEmpty(OutputVariableItem?.Guid))
            {
                list.Add(OutputVariableItem?.Guid);
            }

            return list;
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

        /// <summary>
        /// Each call wraps the exported model in one new ResourceService.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> list = new List<ICodeResourceService>();
            ResourceService service = new ResourceService(DataModel);
            list.Add(service);
            return list;
        }


        public class ResourceService : IPyCodeResourceService
        {
            /// <summary>
            /// Returns a new empty list on each read; this service declares no internal variables.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            /// <summary>
            /// 数据模型
            /// </summary>
            GetSysTimeModel dataModel;
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();

            /// <summary>
            /// Copies every key of the exported model onto a new GetSysTimeModel by property name,
            /// so the OutputVariableGuid written by ExportProperties reappears here.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new GetSysTimeModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
                DependentLibs.Add(new PythonLibResource(new LibResourceModel(LibTypeEnum.ThirdLib, "time", ImportTypeEnum.Import, null, null)));
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code manager, the block carries the guid and name but no code.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                var logicText = varManageService.Indent(GetLogicCodeSnippet(varManageService),1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, logicText);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return string.Empty;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                var outputName = varManageService.GetVarName(dataModel.OutputVariableGuid);
                // time.time() returns seconds as a float; scaling by 1000 and rounding gives
                // integer milliseconds. For example, 12.3456 s becomes 12345.6 and then 12346,
                // which matches the variable's Int type.
                return outputName + "=(int(round(time.time() * 1000)))";//取得毫秒级时间戳
            }
        }
        #endregion
    }
}
