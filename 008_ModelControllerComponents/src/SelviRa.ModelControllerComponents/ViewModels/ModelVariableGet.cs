/*
 * Editor component whose generated code sets a chosen variable from one of a controller's model
 * variables. When RelevanceControllerGuid is set, it finds the controller in the editor and reads
 * its SourceVariables through GetAttribute, so SelectedVariableGuid can be picked from that list.
 * ExportProperties writes the selected GUID and the target variable's GUID into a
 * ModelVariableGetModel. ResourceService rebuilds that model from the exported element and asks
 * the code management service for set-value code that maps the target to the selected variable's
 * name.
 */
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Core.ModelExtension;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.ModelControllerComponents.Models.ExportModel;

namespace SelviRa.ModelControllerComponents.ViewModels
{
    public class ModelVariableGet : InvokableBase
    {
        private List<VariableModel> _SourceVariables;
        /// <summary>
        /// After a controller is linked, this holds the list object the controller returned, not a
        /// copy, so both refer to the same list.
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public List<VariableModel> SourceVariables { get => _SourceVariables; set => SetProperty(ref _SourceVariables, value); }

        /// <summary> 选中的变量GUID </summary>
        private string _SelectedVariableGuid;
        [CloneParameter(CloneMode.DeepClone)]
        public string SelectedVariableGuid { get => _SelectedVariableGuid; set { if (this.TrySetPropRedoUndo(nameof(SelectedVariableGuid), () => _SelectedVariableGuid = value, value, _SelectedVariableGuid)) { RaisePropertyChanged(nameof(SelectedVariableGuid)); } } }

        /// <summary> 设置什么变量 </summary>
        private VariableInfoModel _SetVariable;
        /// <summary>
        /// Only this variable's Guid is exported; a null variable exports as null.
        /// </summary>
        public VariableInfoModel SetVariable { get => _SetVariable; set { if (this.TrySetPropRedoUndo(nameof(SetVariable), () => _SetVariable = value, value, _SetVariable)) { RaisePropertyChanged(nameof(SetVariable)); } } }

        #region Template

        private const string TemplateUri = "pack://application:,,,/SelviRa.ModelControllerComponents;component/Resource/Styles/ModelControllerComponentsStyles.xaml";

        private static ResourceDictionary templateDic;

        /// <summary>
        /// Uses the same style dictionary file as ModelController, but looks up this component's
        /// own template keys.
        /// </summary>
        static ModelVariableGet()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        #endregion

        public ModelVariableGet()
        {
            ViewTemplate = templateDic["ModelVariableGetViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["ModelVariableGetSettingTemplate"] as ControlTemplate;
            ComponentStyle = Core.Helpers.ComponentViewStyle.Right_Left;
        }

        public override string RelevanceControllerGuid
        {
            get => base.RelevanceControllerGuid;
            // The base value is stored first because GetEditorItem is called with the property's
            // new value. If no editor item matches, or the attribute comes back null,
            // SourceVariables keeps its previous list. A non-list result becomes null through the
            // as cast.
            set
            {
                base.RelevanceControllerGuid = value;
                EditorItemBase editor = EditorStudioViewModel.Instance.GetEditorItem(RelevanceControllerGuid);
                if (editor != null)
                {
                    object result = editor.GetAttribute(nameof(SourceVariables));
                    if (result != null)
                    {
                        SourceVariables = result as List<VariableModel>;
                    }
                }
            }
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            ModelVariableGetModel model = new ModelVariableGetModel();
            ElementModel el = base.ExportProperties(model);

            model.SelectedVariableGuid = SelectedVariableGuid;
            // The null-conditional lets export succeed with no target chosen; code generation then
            // throws on the empty value.
            model.SetVariable = SetVariable?.Guid;

            return el;
        }
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> resourceServices = new List<ICodeResourceService>();
            ResourceService service = new ResourceService(DataModel);
            resourceServices.Add(service);
            return resourceServices;
        }


        public class ResourceService : IPyCodeResourceService, ICodeResourceService, IHandleExecuteComponent, IExecuteComponent, IBaseComponent, IDependencies, IImportCodeSnippet, IInternalVariables, ILogicCodeSnippet
        {
            /// <summary>
            /// Fixed handle id of 0; ModelVariableSet's service uses 1.
            /// </summary>
            public int HandleID => 0;
            private ModelVariableGetModel dataModel { get; set; }

            public string ControllerGuid { get; private set; }

            /// <summary>
            /// Copies every key of the exported element onto a fresh ModelVariableGetModel by
            /// property name. It then takes FatherId as the owning controller's GUID.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new ModelVariableGetModel();
                foreach (var key in DataModel.Keys) ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                ControllerGuid = dataModel.FatherId;
            }

            /// <summary>
            /// The handle code is the logic snippet itself.
            /// </summary>
            public string GenHandleCodes(ICodeManagementService codeManagement, string parameterName)
            {
                return GetLogicCodeSnippet(codeManagement);
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                Dictionary<string, string> setInfo = new Dictionary<string, string>();
                // Both GUIDs must be non-empty; otherwise an exception naming the component is
                // thrown and no code is produced. Example: SetVariable "A" and
                // SelectedVariableGuid "B" give the single entry A -> GetVarName("B"), so the
                // value side is a variable name, not a GUID.
                if (!string.IsNullOrEmpty(dataModel.SelectedVariableGuid) && !string.IsNullOrEmpty(dataModel.SetVariable))
                {
                    setInfo[dataModel.SetVariable] = varManageService.GetVarName(dataModel.SelectedVariableGuid);
                }
                else
                {
                    throw new Exception($"'{dataModel.Name}'未选择要修改的变量！");
                }
                return varManageService.GetSetValueCode(setInfo);
            }
        }
    }
}
