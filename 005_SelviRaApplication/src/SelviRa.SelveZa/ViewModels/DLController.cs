/*
 * Defines a fixed-size editor component whose view and setting templates come from a shared style
 * dictionary, and which exposes an IP string and an input mode as bindable properties. For code
 * generation it returns a single ResourceService. That service copies the element model's keys
 * onto a SetReturnCommandModel and declares a dependency on the library "time". It supplies a null
 * import snippet, an empty logic snippet and a block with empty code.
 */
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Interfaces;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SelviRa.SelveZa.Models.ExportModel;
using SelviRa.Model;

namespace SelviRa.SelveZa.ViewModels
{
    class DLController : ControllerBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.SelveZa;component/Resource/Styles/SelveZaStyles.xaml";
        private static ResourceDictionary templateDic;
        static DLController()
        {
            // The static constructor runs once per type, so every instance shares this one
            // dictionary and the resource file is not reloaded for each component.
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
            //加载组件库的字典
        }

         public DLController() : base()
        {
            // The "as" casts give null instead of throwing when a key is missing or the entry is
            // not a ControlTemplate.
            ViewTemplate = templateDic["DLControllerViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["DLControllerSettingTemplate"] as ControlTemplate;
            // ComplexSettingTemplate is looked up with the same key as SettingTemplate, so both
            // resolve to the same template.
            ComplexSettingTemplate = templateDic["DLControllerSettingTemplate"] as ControlTemplate;
            this.Width = 100;
            this.Height = 125;
            // The component keeps the 100 by 125 size set above because resizing is switched off.
            this.IsResize = false;
        }
        private string _IP = "";
        public string IP
        {
            get { return _IP; }
            // Assigning through SetProperty stores the value and notifies bound views of the
            // change.
            set { SetProperty(ref _IP , value); }
        }

        private VarInputMode _inputMode = VarInputMode.Manual;
        public VarInputMode InputMode
        {
            get { return _inputMode; }
            set { SetProperty(ref _inputMode , value); }
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Each call builds a new one-element list around a fresh ResourceService for the given
            // element model.
            List<ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();
            ResourceService codeGeneratorService = new ResourceService(DataModel);
            codeResourceServices.Add(codeGeneratorService);
            return codeResourceServices;
        }
        #region 子类
        public class ResourceService : IPyCodeResourceService
        {
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            //静态库
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
            private SetReturnCommandModel dataModel;

            public ResourceService(ElementModel DataModel)
            {
                // Every key in the element model is copied by name onto a fresh model through
                // ObjHelper.SetProperty, so dataModel holds whatever values the export carried.
                dataModel = new SetReturnCommandModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
                // Each instance declares the third-party library "time" with import type Import,
                // and keeps it both as a model and wrapped in a PythonLibResource.
                LibResourceModel libResourceModel = new LibResourceModel(LibTypeEnum.ThirdLib, "time", ImportTypeEnum.Import);
                LibResourceModels.Add(libResourceModel);
                DependentLibs.Add(new PythonLibResource(libResourceModel));

            }


            /// <summary>
            /// A new empty list is returned on each read, so anything added to it is not kept.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // The block carries the element's Guid and Name with an empty code string, so it
                // adds no code lines.
                return new BlockResourceModel( dataModel.Guid,dataModel.Name,"");
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                //返回控制指令
                return "";
            }
        }
       
        #endregion
    }
}
