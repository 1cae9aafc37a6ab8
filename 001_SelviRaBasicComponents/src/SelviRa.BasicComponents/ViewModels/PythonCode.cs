/*
 * Defines a component that holds a user-written Python snippet and the service that emits that
 * snippet during code generation. CodeData is edited in a modal CodeEditView opened by
 * OpenSettingView, stored through the undoable setter, and copied into a PythonCodeModel on
 * export. GetCodeResourceServices wraps an exported model in a ResourceService. That service
 * returns the stored text as its logic snippet and, when a code management service is given,
 * indents the text one level inside the block it reports.
 */
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.Attributes;
using SelviRa.Model.ExportModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Windows;
using SelviRa.View;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.BasicComponents.ViewModels
{
    public class PythonCode : InvokableBase
    {
        /// <summary>
        /// 代码数据
        /// </summary>
        private string _CodeData = "# -*- coding: UTF-8 -*=";

        [CloneParameter(CloneMode.DeepClone)]
        public string CodeData
        {
            get { return _CodeData; }
            set
            {
                // The field is written only inside the lambda handed to TrySetPropRedoUndo,
                // together with the new and old values, and PropertyChanged is raised only when
                // that call returns true.
                if (this.TrySetPropRedoUndo("CodeData", () => _CodeData = value, value, _CodeData))
                {
                    this.RaisePropertyChanged("CodeData");
                }
            }
        }

        /// <summary>
        /// 打开设置窗口
        /// </summary>
        public override void OpenSettingView()
        {
            // The editor starts with the current text, and its callback assigns through the
            // CodeData property, so an edit takes the same undoable path as any other set.
            var view = new CodeEditView(CodeData, (string data) =>
            {
                this.CodeData = data;
            });
            // ShowDialog blocks until the editor closes.
            view.ShowDialog();
        }


        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/BasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;
        static PythonCode()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        public PythonCode()
        {
            ViewTemplate = templateDic["PythonCodeTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["PythonCodeSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.Style4;
            IsLink = true;
            IsResize = true;
            IsShowBorder = true;
            IsDoubleClickOpen = true;
            Width = 150;
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // Only CodeData is added beyond what the base class writes; the dataModel argument is
            // not used.
            var exportData = new PythonCodeModel();
            base.ExportProperties(exportData);
            exportData.CodeData = CodeData;
            return exportData;
        }
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var service = new ResourceService(DataModel);
            return new List<ICodeResourceService> { service };
        }

        public class ResourceService : IPyCodeResourceService, IExecuteComponent
        {

            private PythonCodeModel dataModel;
            public List<Model.CodeGeneratorModels.LibResource> DependentLibs { get; private set; }
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new PythonCodeModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a management service there is no Indent helper, so the block gets only
                // Guid and Name and no code.
                if (varManageService == null)
                {
                    return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid,
                    dataModel.Name);
                }
                else
                {
                    // Indent with a level of 1 shifts the stored snippet one level before it is
                    // attached to the block as its code.
                    var codeStr = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                    return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid,
                        dataModel.Name, codeStr);
                }
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // Returns the stored text unchanged, with no parsing or checks.
                return dataModel.CodeData;
            }

            /// <summary>
            /// DependentLibs and InternalVariables are never assigned in this class, so both read
            /// as null.
            /// </summary>
            public List<Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }
        }
    }

}
