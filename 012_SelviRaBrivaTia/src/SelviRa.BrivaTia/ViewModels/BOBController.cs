/*
 * View model for a fixed-size controller component that holds a hardware type and a hardware
 * index. Templates are loaded once per class from a shared resource dictionary. Export copies both
 * values into a BOBControllerModel. Code generation rebuilds that model from the exported keys and
 * returns one ResourceService carrying a library import and an internal object variable whose
 * value constructs the controller from the two values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;

using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using SelviRa.Model.Attributes;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.BrivaTia.Models.ExportModel;

namespace SelviRa.BrivaTia.ViewModels
{
    internal class BOBController : ControllerBase
    {
        /// <summary>
        /// 模板
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BrivaTia;component/Resource/Styles/BrivaTiaStyles.xaml";

        private static ResourceDictionary templateDic;

        /// <summary>
        /// Runs once before the first instance, so all instances share one loaded dictionary.
        /// </summary>
        static BOBController()
        {
            templateDic = new ResourceDictionary()
            {
                Source = new Uri(TemplateUri)
            };
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the override only forwards the call.
        /// </summary>
        public override void OpenSettingView()
        {
            base.OpenSettingView();
        }

        public BOBController()
        {
            this.ViewTemplate = templateDic["BOBControllerViewTemplate"] as ControlTemplate;
            this.SettingTemplate = templateDic["BOBControllerComplexSettingTemplate"] as ControlTemplate;
            this.ComplexSettingTemplate = templateDic["BOBControllerComplexSettingTemplate"] as ControlTemplate;

            // Size is fixed at 100 by 125 and resizing is turned off.
            Width = 100;
            Height = 125;
            IsResize = false;
        }

        /// <summary>
        /// Returns null for every attribute name.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            return null;
        }

        public override List<Model.InnerModel.VariableModel.VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            return base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
        }

        /// <summary>
        /// 向量突击型号
        /// </summary>
        public VectorHardwareType _VectorHardwareType;

        /// <summary>
        /// Setting through the property raises change notification via SetProperty; the backing
        /// field is public, and direct writes to it skip that notification.
        /// </summary>
        public VectorHardwareType VectorHardwareType
        {
            get => _VectorHardwareType;
            set => SetProperty(ref _VectorHardwareType, value);
        }

        /// <summary>
        /// 向量设备索引
        /// </summary>
        public HwIndex _HwIndex;

        public HwIndex HwIndex
        {
            get => _HwIndex;
            set => SetProperty(ref _HwIndex, value);
        }


        /// <summary>
        /// Built lazily and reused; it closes the window passed in, ignores null, and is excluded
        /// from cloning and JSON.
        /// </summary>
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand => _OkCommand ??= new DelegateCommand<Window>((wins) =>
        {
            wins?.Close();
        });

        private DelegateCommand<Window> _OkCommand;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand => _CancelCommand ??= new DelegateCommand<Window>((wins) =>
        {
            wins?.Close();
        });

        private DelegateCommand<Window> _CancelCommand;

        public override ElementModel ExportProperties(ElementModel dataModel = default)
        {
            BOBControllerModel model = new BOBControllerModel();
            // The two hardware values are written before the base fills in the shared element
            // fields on the same model.
            model.HwIndex = this.HwIndex;
            model.VectorHardwareType = this.VectorHardwareType;
            base.ExportProperties(model);
            return model;
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var ControllerModel = new BOBControllerModel();
            // Every key in the export model is copied onto the property of the same name, which
            // restores Guid and the two hardware values used below.
            foreach (var propertie in DataModel.Keys)
            {
                ObjHelper.SetProperty(ControllerModel, propertie, DataModel[propertie]);
            }
            List<ICodeResourceService> resources = new List<ICodeResourceService>();
            // The library is imported under the alias WINDHOVER_BOBController, and the variable
            // value below calls through the same alias, so the two strings must stay identical.
            var resource = new LibResourceModel(LibTypeEnum.AssemblyLib, $"BOBController", ImportTypeEnum.ImportAs, AssemblyName, "WINDHOVER_BOBController");

            var resourceService = new ResourceService();
            resourceService.LibResourceModels.Add(resource);
            // The same resource is also listed as a dependent Python library.
            resourceService.DependentLibs.Add(new PythonLibResource(resource));

            var internalVariables = resourceService.InternalVariables;
            // The internal variable is keyed by the controller's Guid and typed as an object.
            var internalVariable = new SelviRa.Model.InnerModel.VariableModel.VariableInfoModel
            {
                Guid = ControllerModel.Guid,
                VariableType = VariableType.Object,
                VariableName = "BOB控制器",
                VariableValue = $"WINDHOVER_BOBController.BOBController({(int)ControllerModel.VectorHardwareType},{(int)ControllerModel.HwIndex})"
            };
            // Enums are written as their integer values, so a hardware type of 3 with index 0
            // yields WINDHOVER_BOBController.BOBController(3,0).
            internalVariables.Add(internalVariable);

            resources.Add(resourceService);
            return resources;
        }

        public class ResourceService : IPyCodeResourceService
        {
            /// <summary>
            /// The lists start empty, so GetCodeResourceServices can add to them directly after
            /// construction.
            /// </summary>
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            public List<Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; set; } =
                new List<Model.InnerModel.VariableModel.VariableInfoModel>();

            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
            #region 外设

            public List<IHandleExecuteComponent> GetHandles()
            {
                throw new NotImplementedException();
            }

            #endregion

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                throw new NotImplementedException();
            }
        }
    }
}
