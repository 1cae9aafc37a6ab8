/*
 * Editor view model for a controller component that holds an endpoint (Ip, Port), an optional
 * resource file path and a list of source variables. The ComponentModel constructor restores these
 * from the JSON Parameter. It writes any embedded file text to a new resource file and rebuilds
 * each variable from its key/value element. GetAttribute exposes Ip, Port and SourceVariables by
 * name, and the get and set variable components read this controller's variables that way. Export
 * writes Ip and Port into a ModelControllerModel, and code generation yields one ResourceService
 * whose body is empty.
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
using SelviRa.Model.InnerModel.Assembly;

namespace SelviRa.ModelControllerComponents.ViewModels
{
    public class ModelController : ControllerBase
    {
        #region Props

        private string _SelectedPath;
        /// <summary>
        /// The setter raises change notification only when TrySetPropRedoUndo returns true.
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public string SelectedPath { get => _SelectedPath; set { if (this.TrySetPropRedoUndo(nameof(SelectedPath), () => _SelectedPath = value, value, _SelectedPath)) { RaisePropertyChanged(nameof(SelectedPath)); } } }

        /// <summary> Ip地址 </summary>
        private string _Ip = "127.0.0.1";

        [CloneParameter(CloneMode.DeepClone)]
        public string Ip { get => _Ip; set { if (this.TrySetPropRedoUndo(nameof(Ip), () => _Ip = value, value, _Ip)) { RaisePropertyChanged(nameof(Ip)); } } }

        /// <summary> Ip端口 </summary>
        private int _Port = 56;
        [CloneParameter(CloneMode.DeepClone)]
        public int Port { get => _Port; set { if (this.TrySetPropRedoUndo(nameof(Port), () => _Port = value, value, _Port)) { RaisePropertyChanged(nameof(Port)); } } }

        /// <summary>
        /// Plain auto-property with no change notification. The constructor fills it, and
        /// GetAttribute hands out the same list object by reference.
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public List<VariableModel> SourceVariables { get; set; } = new List<VariableModel>();

        #endregion

        #region Template

        private const string TemplateUri = "pack://application:,,,/SelviRa.ModelControllerComponents;component/Resource/Styles/ModelControllerComponentsStyles.xaml";

        private static ResourceDictionary templateDic;

        /// <summary>
        /// The style dictionary is loaded once for the type and shared by every instance. Init
        /// looks up the view and setting templates by key.
        /// </summary>
        static ModelController()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        #endregion

        #region Constructor

        public ModelController()
        {
            Init();
        }

        /// <summary>
        /// Init runs first so the templates and size are set. InitDefaultData must then run before
        /// Parameter is deserialized, since it fills the base fields that Parameter comes from.
        /// </summary>
        public ModelController(ComponentModel ComponentModel)
        {
            Init();

            base.InitDefaultData(ComponentModel);

            ModelControllerParameterModel @params = JsonHelper.DeserializeObject<ModelControllerParameterModel>(Parameter);
            if (@params != null)
            {
                // Non-empty FileText is saved as a new resource file under a fresh GUID, and
                // SelectedPath takes the value that call returns.
                if (!string.IsNullOrEmpty(@params.FileText))
                {
                    SelectedPath = ProjectHelper.Instance.CreateResourceFile(IdHelper.NewGuid(), "传入资源文件.Json", @params.FileText);
                }

                // Ip and Port replace their defaults whenever the parameters deserialize to a
                // non-null object.
                Ip = @params.Ip;
                Port = @params.Port;

                // The nested Parameter string holds a JSON list of elements. Each element's keys
                // are copied onto a new VariableModel through SetProperty, and AutoDicToProp is
                // called before the variable is added.
                var varModels = JsonHelper.DeserializeObject<List<ElementModel>>(@params.Parameter);
                if (varModels != null)
                {
                    foreach (var varModel in varModels)
                    {
                        VariableModel variable = new VariableModel();

                        foreach (var key in varModel.Keys)
                        {
                            variable.SetProperty(key, varModel[key]);
                        }
                        variable.AutoDicToProp();
                        SourceVariables.Add(variable);
                    }
                }
            }
        }

        private void Init()
        {
            ViewTemplate = templateDic["ModelControllerViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["ModelControllerSettingTemplate"] as ControlTemplate;
            // Fixed size of 100 by 125, with resizing turned off.
            Width = 100;
            Height = 125;
            IsResize = false;
        }
        #endregion

        #region Method

     
        /// <summary>
        /// Names other than Ip, Port and SourceVariables fall through to the base implementation.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            switch (AttributeName)
            {
                case nameof(Ip):
                    return Ip;
                case nameof(Port):
                    return Port;
                case nameof(SourceVariables):
                    return SourceVariables;
                default:
                    return base.GetAttribute(AttributeName);
            }
        }

        /// <summary>
        /// The ModelControllerModel goes to the base export first, and Ip and Port are set on it
        /// afterwards. The caller receives the element the base returns.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            ModelControllerModel model = new ModelControllerModel();
            ElementModel el = base.ExportProperties(model);

            model.Ip = Ip;
            model.Port = Port;

            return el;
        }

        /// <summary>
        /// Always returns a one-item list containing a new ResourceService.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> resourceServices = new List<ICodeResourceService>();
            ResourceService service = new ResourceService();
            resourceServices.Add(service);
            return resourceServices;
        }

        #endregion

        /// <summary>
        /// Implements the code-generation interfaces without adding any members of its own.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, ICodeResourceService, IControllerComponent, IBaseComponent, IDependencies, IImportCodeSnippet, IInternalVariables
        {
        }
    }
}
