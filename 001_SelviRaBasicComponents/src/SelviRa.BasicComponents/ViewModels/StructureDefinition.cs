/*
 * Holds a user-defined structure as a list of member variables that are edited in a tree view,
 * with commands to add a uniquely named member and to remove the selected one. The member list
 * leaves the component in three forms: as the Tag of a combo-box tree node, as a
 * StructureInfoModel appended to the base class's structure list, and as a
 * StructureDefinitionModel for export. When another structure definition is deleted or ids are
 * remapped, the members' ObjectDefineGuid references are cleared or rewritten. For code generation
 * it supplies a resource service whose internal variables and import snippet are null.
 */
using Newtonsoft.Json;
using SelviRa.Model.InnerModel.TreeNode;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Model.Attributes;
using SelviRa.Model.Enums;
using GuiLabs.Undo;
using Prism.Commands;
using Prism.Mvvm;
using DependencyObject = System.Windows.DependencyObject;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 成员变量定义
    /// </summary>
    public class StructureDefinition : UniqueName
    {
        const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/VariableComponetsStyles.xaml";
        /// <summary>
        /// Loaded once and shared by every instance; each constructor reads templates from it by
        /// key, and an entry of the wrong type leaves the template null because of the as cast.
        /// </summary>
        static ResourceDictionary templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        public StructureDefinition()
        {
            ViewTemplate = templateDic["StructureDefinitionViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["StructureDefinitionSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["StructureDefinitionComplexSettingTemplate"] as ControlTemplate;

            Width = 75;
            Height = 80;
            ComponentStyle = ComponentViewStyle.Normal;
            IsLink = false;
            IsResize = false;

            IsShowBorder = false;
            IsUnique = false;
            Region = ComponentRegion.Global;
        }


        public override void SettingViewClosed(object sender, EventArgs e)
        {
            RefreshNotification();
            base.SettingViewClosed(sender, e);
        }

        #region 属性

        /// <summary>
        /// Kept out of cloning and JSON, so a copied or reloaded component starts with no selected
        /// member.
        /// </summary>
        private VariableInfoModel _SelectedValue;

        /// <summary>
        /// 二级界面树形菜单选中项
        /// </summary>
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public VariableInfoModel SelectedValue
        {
            get
            {
                return _SelectedValue;
            }
            set
            {
                SetProperty(ref _SelectedValue, value);
            }
        }

        /// <summary>
        /// Any tree item that is not a VariableInfoModel clears the selection to null.
        /// </summary>
        public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedValue = e.NewValue as VariableInfoModel;
        }

        /// <summary>
        /// Unlike SelectedValue, this carries no JsonIgnore, so the member list is part of the
        /// serialized component.
        /// </summary>
        private ObservableCollection<VariableInfoModel> _MemberDefines = new ObservableCollection<VariableInfoModel>();

        /// <summary>
        /// 成员定义
        /// </summary>
        public ObservableCollection<VariableInfoModel> MemberDefines
        {
            get
            {
                return _MemberDefines;
            }
            set
            {
                SetProperty(ref _MemberDefines, value);
            }
        }


        private DelegateCommand<object> _AddStructureModelCommand;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<object> AddStructureModelCommand =>
            _AddStructureModelCommand ?? (_AddStructureModelCommand = new DelegateCommand<object>(ExecuteAddStructureModelCommand));

        void ExecuteAddStructureModelCommand(object commandParameter)
        {
            if (MemberDefines == null)
                MemberDefines = new ObservableCollection<VariableInfoModel>();
            List<string> names = new List<string>();
            foreach (var m in MemberDefines)
                names.Add(m.VariableName);
            // Picks the first free default name: with an empty list the result is 新成员1; if only
            // 新成员1 is taken, the first pass sets i to 1 and rebuilds the same name, and the second
            // pass yields 新成员2.
            string newName = "新成员1";
            int i = 0;
            while (names.Contains(newName))
            {
                i++;
                newName = string.Format("新成员{0}", i);
            }
            VariableInfoModel model = new VariableInfoModel
            {
                Guid = IdHelper.NewGuid(),
                VariableName = newName,
            };
            MemberDefines.Add(model);
            // Selecting the new member lets the tree view and its editor show it straight away.
            SelectedValue = model;

            // A TextBox parameter is focused directly; anything else is treated as an element two
            // visual levels below a container that is searched for a TextBox named "textbox".
            var textBox = commandParameter as TextBox;
            if (textBox != null)
            {
                textBox.Focus();
                textBox.SelectAll();
                return;
            }
            // Any exception from the cast or the tree walk is swallowed, so the member stays added
            // even when no text box gets focus.
            try
            {
                var found = FindChild<TextBox>(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent((DependencyObject)commandParameter)), "textbox");
                if (found != null)
                {
                    found.Focus();
                    found.SelectAll();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that tests each child before descending into it,
        /// so the first match in visual order wins; returns null when nothing matches.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is T && (child as T).Name.Equals(name))
                    return (T)child;
                T found = FindChild<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private DelegateCommand<string> _DeleteStructureModelCommand;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<string> DeleteStructureModelCommand =>
            _DeleteStructureModelCommand ?? (_DeleteStructureModelCommand = new DelegateCommand<string>(ExecuteDeleteStructureModelCommand));

        /// <summary>
        /// Removes whichever member is selected in the tree; does nothing when no member is
        /// selected.
        /// </summary>
        void ExecuteDeleteStructureModelCommand(string Guid)
        {
            if (SelectedValue != null)
                MemberDefines.Remove(SelectedValue);
        }

        #endregion 属性方法

        /// <summary>
        /// When a StructureDefinition component is deleted, every member typed by it has
        /// ObjectDefineGuid set to null through ActionManager, so the change goes through the undo
        /// system.
        /// </summary>
        public override bool DeleteItemCheckTarget(ILogicDesignItem deleteItem)
        {
            if (deleteItem.Type.Equals(ComponentType.StructureDefinition.ToString()) && MemberDefines != null)
                foreach (var define in MemberDefines)
                    if (define.ObjectDefineGuid == deleteItem.Guid)
                        ActionManager.Instance.SetProperty(define, "ObjectDefineGuid", null, define.ObjectDefineGuid, false);

            return base.DeleteItemCheckTarget(deleteItem);
        }

        /// <summary>
        /// After the base remaps its own ids, members whose ObjectDefineGuid is a key in the map
        /// take the mapped value; for example, with map {A: B}, a member pointing to A is changed
        /// to point to B. These assignments bypass ActionManager.
        /// </summary>
        public override void ReplaceRelativeIds(Dictionary<string, string> map)
        {
            base.ReplaceRelativeIds(map);
            foreach (KeyValuePair<string, string> pair in map)
                if (MemberDefines != null)
                    foreach (VariableInfoModel model in MemberDefines)
                        if (pair.Key == model.ObjectDefineGuid)
                            model.ObjectDefineGuid = pair.Value;
        }

        /// <summary>
        /// Tag receives a new list that holds the same member objects, or null when MemberDefines
        /// is null.
        /// </summary>
        public override ComboBoxItemTreeNode GetComboBoxItemModel()
        {
            ComboBoxItemTreeNode item = new ComboBoxItemTreeNode();
            item.Id = Guid;
            item.Name = DisplayName;
            item.Tag = MemberDefines?.ToList();

            return item;
        }

        /// <summary>
        /// The structure is only added when isBuiltIncomponent is true; IsSelfBuilt only matters to
        /// the base call.
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var baseStructures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                StructureInfoModel model = new StructureInfoModel
                {
                    Guid = Guid,
                    StructureName = DisplayName,
                    Region = Region,
                    VariableSource = VariableSourceEnum.Definite,
                    FatherId = FatherId,
                };
                model.MemberDefines = new List<VariableInfoModel>();
                foreach (var m in MemberDefines)
                {
                    // This overwrites FatherId on the live member objects, not on copies, because
                    // the exported model shares them.
                    m.FatherId = FatherId;
                    model.MemberDefines.Add(m);
                }
                baseStructures.Add(model);
            }

            return baseStructures;
        }

        /// <summary>
        /// The base fills the common properties into the StructureDefinitionModel, and that model
        /// is returned whatever the base call returns; PythonCode is always empty.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            StructureDefinitionModel model = new StructureDefinitionModel();
            base.ExportProperties(model);
            model.StructureName = DisplayName;
            model.MemberDefines = MemberDefines?.ToList();
            model.PythonCode = "";
            return model;
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // A new service instance is created on each call.
            return new List<ICodeResourceService> { new ResourceService() };
        }

        public class ResourceService : IPyCodeResourceService
        {
            #region 依赖关系
            #region IDependencies
            public List<LibResource> DependentLibs { get; private set; }
            #endregion IDependencies
            #endregion 依赖关系
            #region 内置变量(IInternalVariables)
            #region IInternalVariables
            public List<VariableInfoModel> InternalVariables => null;
            #endregion IInternalVariables
            #endregion 内置变量
            #region IImportCodeSnippet
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }
            #endregion IImportCodeSnippet
        }
    }
}
