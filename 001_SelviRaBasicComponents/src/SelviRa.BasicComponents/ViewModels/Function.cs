/*
 * Defines a function block for the visual logic designer. The block holds a list of member
 * parameters and one output parameter, edited through two commands and a tree-view selection. When
 * a structure definition is deleted or ids are remapped, it updates the structure references on
 * those parameters. It exports itself as a FunctionModel and lists its parameters as internal
 * variables. The nested ResourceService rebuilds a FunctionModel from that exported ElementModel
 * and hands code generation the argument guids and the return variable guid, so it depends on the
 * keys written by ExportProperties.
 */
using SelviRa.BasicComponents.Models;
using SelviRa.Common;
using SelviRa.Interfaces;
using SelviRa.Model.Attributes;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.TreeNode;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using GuiLabs.Undo;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core.Helpers;
using Newtonsoft.Json;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel.VariableModel;
using ParameterModel = SelviRa.BasicComponents.Models.ExportModel.ParameterModel;

namespace SelviRa.BasicComponents.ViewModels
{
    public class Function : UniqueNameFunction
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        /// <summary>
        /// Shared by all instances and loaded once in the static constructor, so the XAML
        /// dictionary is parsed a single time; each instance looks up its three templates from it
        /// by key.
        /// </summary>
        private static ResourceDictionary templateDic;
        static Function()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// Fixes the block at 110 by 110 with resizing off, and creates the output parameter
        /// through its setter so the parameter's Father is set to this function from the start.
        /// </summary>
        public Function()
        {
            ViewTemplate = templateDic["FunctionViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["FunctionSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["FunctionComplexSettingTemplate"] as ControlTemplate;
            LineColorTop = Colors.Blue;
            Width = 110;
            Height = 110;
            IsLink = false;
            IsShowBorder = true;
            IsResize = false;
            OutputParameter = new ParameterInternalModel();
            OutputParameter.Name = "函数输出";
        }

        public override Color LineColorTop { get => base.LineColorTop; set => base.LineColorTop = value; }

        private ParameterInternalModel _OutputParameter;
        /// <summary>
        /// 输出参数
        /// </summary>
        public ParameterInternalModel OutputParameter
        {
            get => _OutputParameter;
            set
            {
                // Sets ownership before the value is stored, so the value must not be null because
                // it is dereferenced here.
                value.Father = this;
                SetProperty(ref _OutputParameter, value);
            }
        }

        private ParameterInternalModel _SelectedValue;
        /// <summary>
        /// 选中项
        /// </summary>
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public ParameterInternalModel SelectedValue
        {
            get => _SelectedValue;
            set => SetProperty(ref _SelectedValue, value);
        }

        public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selected node that is not a ParameterInternalModel, or a cleared selection, yields
            // null through the as cast, which leaves the delete command with nothing to remove.
            SelectedValue = e.NewValue as ParameterInternalModel;
        }

        private ObservableCollection<ParameterInternalModel> _MemberDefines;
        /// <summary>
        /// 成员对象列表
        /// </summary>
        public ObservableCollection<ParameterInternalModel> MemberDefines
        {
            get => _MemberDefines;
            set
            {
                // Only the items present when the collection is assigned get Father set here;
                // items added to the collection later are not touched by this setter.
                if (value != null) value.ToList()?.ForEach(x => x.Father = this);
                SetProperty(ref _MemberDefines, value);
            }
        }

        private DelegateCommand _AddStructureModelCommand;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand AddStructureModelCommand
        {
            get
            {
                // Created lazily on the first read and cached, so bindings always get the same
                // command instance.
                return _AddStructureModelCommand ?? (_AddStructureModelCommand = new DelegateCommand(ExecuteAddStructureModelCommand));
            }
        }
        /// <summary>
        /// 新增成员参数
        /// </summary>
        private void ExecuteAddStructureModelCommand()
        {
            // The collection is created on first use, going through the setter, so the add below
            // always has a target.
            if (MemberDefines == null) MemberDefines = new ObservableCollection<ParameterInternalModel>();
            // The new parameter goes through ActionManager.Instance rather than a direct Add on
            // the collection.
            ActionManager.Instance.AddItem(MemberDefines, new ParameterInternalModel()
            {
                Name = "新参数",
            }, -1);
        }

        private DelegateCommand<string> _DeleteStructureModelCommand;
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<string> DeleteStructureModelCommand
        {
            get
            {
                return _DeleteStructureModelCommand ?? (_DeleteStructureModelCommand = new DelegateCommand<string>(ExecuteDeleteStructureModelCommand));
            }
        }
        /// <summary>
        /// 删除选中的成员参数
        /// </summary>
        private void ExecuteDeleteStructureModelCommand(string Guid)
        {
            if (SelectedValue != null)
            {
                ActionManager.Instance.RemoveItem(MemberDefines, SelectedValue);
            }
        }

        #region 方法重写

        /// <summary>
        /// Only deletions of a StructureDefinition are handled here. Any member or output parameter
        /// whose ObjectDefineGuid or ListVariableObjectDefineGuid equals the deleted item's Guid
        /// has that field set to null through ActionManager. For example, a member with
        /// ObjectDefineGuid "S1" has it cleared when the item with Guid "S1" is deleted. Every case
        /// then falls through to the base check.
        /// </summary>
        public override bool DeleteItemCheckTarget(ILogicDesignItem deleteItem)
        {
            if (deleteItem.Type.Equals(ComponentType.StructureDefinition.ToString()) && MemberDefines != null)
            {
                foreach (var item in MemberDefines)
                {
                    if (item.ObjectDefineGuid == deleteItem.Guid)
                    {
                        ActionManager.Instance.SetProperty(item, "ObjectDefineGuid", null, item.ObjectDefineGuid, false);
                    }
                    if (item.ListVariableObjectDefineGuid == deleteItem.Guid)
                    {
                        ActionManager.Instance.SetProperty(item, "ListVariableObjectDefineGuid", null, item.ListVariableObjectDefineGuid, false);
                    }
                }
                // The output parameter is checked after the members because it is held apart from
                // MemberDefines.
                if (OutputParameter.ObjectDefineGuid == deleteItem.Guid)
                {
                    ActionManager.Instance.SetProperty(OutputParameter, "ObjectDefineGuid", null, OutputParameter.ObjectDefineGuid, false);
                }
                if (OutputParameter.ListVariableObjectDefineGuid == deleteItem.Guid)
                {
                    ActionManager.Instance.SetProperty(OutputParameter, "ListVariableObjectDefineGuid", null, OutputParameter.ListVariableObjectDefineGuid, false);
                }
            }
            return base.DeleteItemCheckTarget(deleteItem);

        }

        /// <summary>
        /// Applies the base remapping first, then rewrites each structure reference that matches a
        /// map key on the members and the output parameter. For example, with the map {"A": "B"}, a
        /// member whose ObjectDefineGuid is "A" ends up with "B". These assignments are direct and
        /// do not go through ActionManager.
        /// </summary>
        public override void ReplaceRelativeIds(Dictionary<string, string> map)
        {
            base.ReplaceRelativeIds(map);
            foreach (var pair in map)
            {
                // Checked inside the pair loop so a function without members still gets its output
                // parameter remapped.
                if (MemberDefines != null)
                {
                    foreach (var parameter in MemberDefines)
                    {
                        if (pair.Key == parameter.ObjectDefineGuid)
                        {
                            parameter.ObjectDefineGuid = pair.Value;
                        }
                        if (pair.Key == parameter.ListVariableObjectDefineGuid)
                        {
                            parameter.ListVariableObjectDefineGuid = pair.Value;
                        }
                    }
                }
                if (pair.Key == OutputParameter.ObjectDefineGuid)
                {
                    OutputParameter.ObjectDefineGuid = pair.Value;
                }
                if (pair.Key == OutputParameter.ListVariableObjectDefineGuid)
                {
                    OutputParameter.ListVariableObjectDefineGuid = pair.Value;
                }
            }

        }

        /// <summary>
        /// The combo entry carries only the function's Guid and DisplayName, not its parameters.
        /// </summary>
        public override ComboBoxItemTreeNode GetComboBoxItemModel()
        {
            var item = new ComboBoxItemTreeNode();
            item.Id = Guid;
            item.Name = DisplayName;
            return item;
        }

        /// <summary>
        /// Only two attribute names are recognised. OutputVariableType is returned as the enum's
        /// name string, and any other name returns null.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            switch (AttributeName)
            {
                case "MemberDefines":
                    {
                        return MemberDefines;
                    }
                case "OutputVariableType":
                    {
                        return OutputParameter.VariableType.ToString();
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Builds a new FunctionModel and lets the base fill the shared properties, ignoring the
        /// passed-in model. Each parameter is flattened into a ParameterModel with the same seven
        /// fields. A null MemberDefines exports as an empty list, so readers such as
        /// ResourceService always find a list under that key. PythonCode is always written as an
        /// empty string.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var data = new FunctionModel();
            base.ExportProperties(data);
            List<ParameterModel> memberModels = new List<ParameterModel>();
            MemberDefines?.ToList().ForEach(x =>
            {
                ParameterModel memberModel = new ParameterModel();
                memberModel.Guid = x.Guid;
                memberModel.Name = x.Name;
                memberModel.VariableType = x.VariableType;
                memberModel.ListVariableType = x.ListVariableType;
                memberModel.ObjectDefineGuid = x.ObjectDefineGuid;
                memberModel.ListVariableObjectDefineGuid = x.ListVariableObjectDefineGuid;
                memberModel.Mark = x.Mark;
                memberModels.Add(memberModel);
            });


            data.MemberDefines = memberModels;
            // The output parameter is copied field by field in the same way as the members.
            ParameterModel parameterModel = new ParameterModel();
            parameterModel.Guid = OutputParameter.Guid;
            parameterModel.Name = OutputParameter.Name;
            parameterModel.VariableType = OutputParameter.VariableType;
            parameterModel.ListVariableType = OutputParameter.ListVariableType;
            parameterModel.ObjectDefineGuid = OutputParameter.ObjectDefineGuid;
            parameterModel.ListVariableObjectDefineGuid = OutputParameter.ListVariableObjectDefineGuid;
            parameterModel.Mark = OutputParameter.Mark;
            data.OutputParameter = parameterModel;
            data.PythonCode = "";

            return data;
        }

        /// <summary>
        /// Appends the members in collection order and then the output parameter, each marked
        /// internal, with Description set to this function's display name. For example, two members
        /// add three entries after whatever the base list holds.
        /// </summary>
        public override List<ComboBoxItemTreeNode> GetVariablesInternes()
        {
            var list = base.GetVariablesInternes();
            int i = 0;
            if (MemberDefines != null && MemberDefines.Count > 0)
            {
                for (int j = 0; j < MemberDefines.Count; j++)
                {
                    list.Add(new ComboBoxItemTreeNode
                    {
                        Id = MemberDefines[j].Guid,
                        Name = MemberDefines[j].Name,
                        Type = MemberDefines[j].VariableType.ToString(),
                        Description = DisplayName,
                        IsInternal = true
                    });
                    i++;
                }
            }

            // The output parameter is added even when there are no members, so the list always
            // gains at least one entry.
            list.Add(new ComboBoxItemTreeNode
            {
                Id = OutputParameter.Guid,
                Name = OutputParameter.Name,
                Type = OutputParameter.VariableType.ToString(),
                Description = DisplayName,
                IsInternal = true
            });
            return list;
        }

        /// <summary>
        /// After the base handling, an Internal_Variable refresh is passed on to every Get_Self
        /// item in LogicDesign.TotalInvItems, with this function as the source, so they can pick up
        /// the changed parameter list.
        /// </summary>
        public override void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Default)
        {
            base.RefreshNotification(designItem, refreshType);
            switch (refreshType)
            {
                case RefreshTypes.Internal_Variable:
                    {
                        var getSelfItems =
                        LogicDesign.TotalInvItems.Where(x => x.Type == ComponentType.Get_Self.ToString());
                        if (getSelfItems == null) break;
                        getSelfItems.ToList().ForEach(item =>
                        {
                            item.RefreshNotification(this);
                        });
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns exactly one service, built from the model produced by ExportProperties.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> list = new List<ICodeResourceService>();
            ResourceService resourceService = new ResourceService(DataModel);
            list.Add(resourceService);
            return list;
        }


        /// <summary>
        /// Copies every key of the exported model into a FunctionModel, then overwrites
        /// MemberDefines and OutputParameter with typed reads through GetProperty. From those it
        /// derives ArgumentGuids in member order and ReturnVarGuid from the output parameter.
        /// </summary>
        public class ResourceService :
            IPyCodeResourceService,
            IGetFunctionBlockResourceModel
        {
            private FunctionModel dataModel;
            public ResourceService(ElementModel DataModel) : base()
            {
                dataModel = new FunctionModel();
                foreach (var key in DataModel.Keys)
                {
                    dataModel.SetProperty(key, DataModel[key]);
                }
                dataModel.MemberDefines =
                    DataModel.GetProperty<List<ParameterModel>>("MemberDefines");
                dataModel.OutputParameter =
                    DataModel.GetProperty<ParameterModel>("OutputParameter");

                ArgumentGuids = new List<string>();
                foreach (var parameter in dataModel.MemberDefines)
                {
                    ArgumentGuids.Add(parameter.Guid);
                }
                ReturnVarGuid = dataModel.OutputParameter.Guid;
            }

            public List<string> ArgumentGuids { get; set; }
            public string ReturnVarGuid { get; set; }
            /// <summary>
            /// This block reports no internal variables, and DependentLibs is never assigned here,
            /// so it stays null.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => null;
            public List<LibResource> DependentLibs { get; private set; }


            /// <summary>
            /// The block gets the function's Guid and Name, its parameter guids in member order,
            /// and the output parameter's guid as the return variable.
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                var block = new FunctionBlockResourceModel(dataModel.Guid, dataModel.Name, null);
                foreach (var parameter in dataModel.MemberDefines)
                {
                    block.ParamenterGuids.Add(parameter.Guid);
                }
                block.ReturnVarGuid = dataModel.OutputParameter.Guid;
                return block;
            }

            /// <summary>
            /// A function block contributes no import code and no logic snippet of its own; both
            /// methods return null.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }
        }
        #endregion
    }
}
