/*
 * Editor component whose generated Python serializes a selected variable to a JSON file. The view
 * model keeps an output path, picked through a save-file dialog, and the selected variable;
 * ExportProperties copies both into a WriteGarnonexDataModel. GetCodeResourceServices wraps that
 * model in the nested ResourceService, which depends on json, io and the aliased MessageCommand
 * library and renders the writing code. Unlike the read component, it adds no variables or
 * structures beyond those of the base class, and its selected variable has no lazy default.
 */
using SelviRa.Core.Helpers;
using SelviRa.FileOperationComponents.Models.ExportModel;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace SelviRa.FileOperationComponents.ViewModels
{
    public class WriteGarnonexData : InvokableBase
    {
        private const string TemplateUri =
            "pack://application:,,,/SelviRa.FileOperationComponents;component/Resource/Styles/FileOperationComponentsStyles.xaml";

        /// <summary>
        /// Shared dictionary, loaded once per type by the static constructor.
        /// </summary>
        private static ResourceDictionary templateDic;

        /// <summary>
        /// Has no default, so it stays null until set; in that case the exported VariableGuid is
        /// null.
        /// </summary>
        private VariableInfoModel _SelectedVariableItem;
        public VariableInfoModel SelectedVariableItem
        {
            get { return _SelectedVariableItem; }
            set
            {
                SetProperty(ref _SelectedVariableItem, value);
            }
        }

        private VarInputMode _inputMode = VarInputMode.Manual;
        public VarInputMode InputMode
        {
            get
            {
                return _inputMode;
            }
            set
            {
                SetProperty(ref _inputMode, value);
            }
        }

        private string _FilePath;
        /// <summary>
        /// CheckError treats a null or empty value as an error, and the generator embeds the value
        /// as a quoted Python literal.
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                SetProperty(ref _FilePath, value);
            }
        }

        private DelegateCommand<Window> _SelectFilePath;

        /// <summary>
        /// Kept out of JSON serialization and created lazily, so one command instance is reused.
        /// </summary>
        [CloneParameter(Model.Attributes.CloneMode.None, 0)]
        [JsonIgnore]
        public DelegateCommand<Window> SelectFilePath
        {
            get
            {
                if (_SelectFilePath == null)
                {
                    _SelectFilePath = new DelegateCommand<Window>((wins) =>
                    {
                        using System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

                        // The default extension and file name pre-fill the save dialog; the chosen
                        // path is only stored here, not checked or created.
                        saveFileDialog.DefaultExt = ".json";
                        saveFileDialog.Filter = "Excel Files (*.json)|*.json|All files(*.*)|*.*";
                        saveFileDialog.FileName = "GarnoNexSave";
                        if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                FilePath = saveFileDialog.FileName;
                            }
                            catch (System.Exception)
                            {

                            }
                        }
                        // The hosting window is closed whether the dialog was confirmed or
                        // cancelled; a null window is ignored.
                        wins?.Close();
                        return;
                    });
                }
                return _SelectFilePath;
            }
        }

        /// <summary>
        /// Runs once per type before the first instance, so the constructor can index templateDic
        /// directly.
        /// </summary>
        static WriteGarnonexData()
        {
            templateDic = new ResourceDictionary
            {
                Source = new Uri(TemplateUri)
            };
        }

        public WriteGarnonexData()
        {
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            // Uses the same view template key as the read component, with its own settings
            // template key.
            SettingTemplate = templateDic["WriteGarnonexDataSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.Circle;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
        }

        public override string CheckError(string ErrorText = null)
        {
            // Reset first so that a corrected path clears an earlier message; the ErrorText
            // argument is not used.
            this.ErrorText = "";
            if (string.IsNullOrEmpty(FilePath))
            {
                this.ErrorText = "未输入路径";
            }
            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// 导出属性
        /// </summary>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // A fresh model is built each time and the dataModel argument is ignored; the base
            // call fills the shared fields first.
            var model = new WriteGarnonexDataModel();
            base.ExportProperties(model);
            model.FilePath = FilePath;
            model.VariableGuid = SelectedVariableItem?.Guid;
            return model;
        }

        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        /// <summary>
        /// 以当前组件为起点检查连接关系，确保目标组件能连接，返回true代表通过验证，false代表未通过
        /// 有继承的需重写此方法
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        /// <summary>
        /// 以当前组件为终点检查连接关系，确保起点组件能连接，返回true代表通过验证，false代表未通过
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        /// <summary>
        /// 同步其他组件的更改到当前组件
        /// 有继承的需重写此方法
        /// </summary>
        /// <param name="DataModel"></param>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        /// <summary>
        /// 获取资源生成器，返回null则忽略
        /// </summary>
        /// <returns></returns>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var services = new List<ICodeResourceService>();
            // Returns one service; the MessageCommand dependency is attached here because
            // AssemblyName belongs to the component.
            var service = new ResourceService(DataModel);

            // Aliased as WINDHOVER_MessageCommand, whose DataEncoder the generated json.dumps call
            // uses.
            LibResourceModel lib = new LibResourceModel(LibTypeEnum.AssemblyLib,
                    "MessageCommand", //代码前缀，例如对应的是import EngGan;中的EngGan
                    ImportTypeEnum.ImportAs,
                    AssemblyName,
                    "WINDHOVER_MessageCommand");
            service.DependentLibs.Add(new PythonLibResource(lib));

            services.Add(service);
            return services;
        }

        /// <summary>
        /// Renders the writing code from a WriteGarnonexDataModel rebuilt from the exported
        /// element.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            private WriteGarnonexDataModel dataModel;
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<SelviRa.Model.CodeGeneratorModels.LibResource> DependentLibs { get; set; } = new List<LibResource>();

            public ResourceService(ElementModel DataModel)
            {
                dataModel = new WriteGarnonexDataModel();
                // Copies each element key onto the model by property name, then reads FilePath and
                // VariableGuid again explicitly.
                foreach (var item in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, item, DataModel[item]);
                }
                dataModel.FilePath = ObjHelper.GetProperty<string>(DataModel, "FilePath");
                dataModel.VariableGuid = ObjHelper.GetProperty<string>(DataModel, "VariableGuid");

                LibResourceModel json = new LibResourceModel(LibTypeEnum.ThirdLib,
                    "json", //代码前缀，例如对应的是import EngGan;中的EngGan
                    ImportTypeEnum.Import,
                    null,
                    null);
                LibResourceModel io = new LibResourceModel(LibTypeEnum.ThirdLib,
                    "io", //代码前缀，例如对应的是import EngGan;中的EngGan
                    ImportTypeEnum.Import,
                    null,
                    null);
                // json and io are listed both as plain models and wrapped as Python dependencies.
                this.LibResourceModels.Add(json);
                this.LibResourceModels.Add(io);
                this.DependentLibs.Add(new PythonLibResource(json));
                this.DependentLibs.Add(new PythonLibResource(io));
            }

            /// <summary>
            /// Returns a new empty list on each read, so this service declares no internal
            /// variables.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // A null service gives a block with Guid and Name but null code; otherwise the
                // snippet is indented one level.
                if (varManageService == null)
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                var code = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);

                return new BlockResourceModel(dataModel.Guid, dataModel.Name, code);
            }


            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                string tabSig = CodeSnippetSpaceStringHelper.tabSig;
                // Resolves the Python name of the variable to be written from its GUID.
                var varName = varManageService.GetVarName(dataModel.VariableGuid);
                // Uses the same quoting as the read component: backslashes are doubled, then
                // single quotes escaped, then the result is wrapped in single quotes; a null path
                // gives ''.
                var filePath = "'" + dataModel.FilePath?.Replace("\\", "\\\\").Replace("'", "\\'") + "'";

                // The generated code opens the file for text writing and serializes the source
                // variable with ensure_ascii=False, so non-ASCII text is written as is. It uses
                // the library's DataEncoder for values json cannot encode by default, then writes
                // and closes the file. Lines start at column 0 because GetBlockResourceModel
                // indents the block.
                return $@"
filename={filePath}
insertarr = {varName}
file_obj = open(filename,'w')
listallarr2=json.dumps(insertarr,ensure_ascii=False, cls=WINDHOVER_MessageCommand.DataEncoder)
#listallarr3 = listallarr2.encode('gbk')
listallarr3 = listallarr2
file_obj.write(listallarr3)
file_obj.close()";
            }
        }
    }
}
