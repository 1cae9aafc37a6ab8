/*
 * Defines a diagram component with a bound list variable and two built-in output variables: a Bool
 * check result and a String array of error messages. GetVariables appends both to the base list on
 * every call. It names them through GetVarNewName, which picks a unique name against varNames once
 * and caches it in a history field, so later rebuilds keep that name. MatchResultVariableItem and
 * SelListVariableItem lazily take their defaults from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviRa.Toolkit.ViewMdoels;
using System.Windows;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Core.Helpers;
using System.Windows.Controls;
using SelviRa.Model.InnerModel;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.CodeGenerator.Core;
using Prism.Mvvm;
using SelviRa.Model.InnerModel.IcdMsgModels;
using SelviRa.Core;
using SelviRa.Core.ViewModels;
using Prism.Commands;
using SelviRa.Model.Attributes;
using Newtonsoft.Json;

namespace SelviRa.MessageHandlerComponents.ViewModels
{
    public class TimeStampCheck : InvokableBase
    {
        const string TemplateUri = "pack://application:,,,/SelviRa.MessageHandlerComponents;component/Resource/Styles/MessageHandlerComponentsStyles.xaml";
        static ResourceDictionary templateDic;

        static TimeStampCheck()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        private VariableInfoModel _ListAVariableItem;
        public VariableInfoModel ListAVariableItem
        {
            get { return _ListAVariableItem; }
            set
            {
                if (_ListAVariableItem != value && value != null)
                    SetProperty(ref _ListAVariableItem, value);
            }
        }

        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel MatchResultVariableItem
        {
            get
            {
                if (_MatchResultVariableItem == null)
                {
                    // Takes element 0 of the combined list, which is the check-result variable
                    // only when the base list is empty. First() cannot fail here because the
                    // default arguments always append two entries.
                    _MatchResultVariableItem = GetVariables().First();
                }
                return _MatchResultVariableItem;
            }
            set { SetProperty(ref _MatchResultVariableItem, value); }
        }
        private VariableInfoModel _MatchResultVariableItem;

        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel SelListVariableItem
        {
            get
            {
                if (_SelListVariableItem == null)
                {
                    // Takes index 1 of the same list, which is the error-list variable only when
                    // the base contributes nothing.
                    _SelListVariableItem = GetVariables()[1];
                }
                return _SelListVariableItem;
            }
            set { SetProperty(ref _SelListVariableItem, value); }
        }
        private VariableInfoModel _SelListVariableItem;

        [JsonIgnore]
        public List<string> varNames = new List<string>();
        public string MatchResultHistoryVarName = "";
        public string SelListHistoryVarName = "";

        public TimeStampCheck() : base()
        {
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["TimeStampCheckComplexSettingTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["TimeStampCheckComplexSettingTemplate"] as ControlTemplate;

            ComponentStyle = Core.Helpers.ComponentViewStyle.CircleStyle;
            IsLink = true;
            IsResize = true;
            IsShowBorder = true;
        }

        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            GetStructures(false, true);

            var result = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            // With isBuiltIncomponent false only the base list comes back; otherwise the two
            // built-ins follow the base entries, check result first.
            if (isBuiltIncomponent)
            {
                // Region and FatherId are taken from this component, and each built-in passes its
                // own index to NewInterneVariableGuid.
                result.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("检查结果", ref MatchResultHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Bool,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                    Description = "检查结果"
                });

                result.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("错误消息列表", ref SelListHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Array,
                    ArrayItemType = VariableType.String,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                    Description = "错误消息列表"
                });

            }

            return result;
        }

        /// <summary>
        /// Returns the cached name when HistoryVarName is already set and ignores name; otherwise
        /// it derives a name, stores it through the ref parameter and returns it.
        /// </summary>
        public string GetVarNewName(string name, ref string HistoryVarName)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int index = 0;
                // A null name that is not in varNames becomes an empty string, and since that
                // leaves the history empty, the next call derives the name again.
                if (!varNames.Contains(name))
                    name = name == null ? "" : name;
                else
                {
                    // Example: if varNames holds "检查结果" and "检查结果_1", index 1 yields a taken name
                    // and index 2 yields "检查结果_2", which is stored.
                    string originalName = name;
                    while (varNames.Contains(name))
                    {
                        index++;
                        name = string.Format("{0}_{1}", originalName, index);
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }
    }
}
