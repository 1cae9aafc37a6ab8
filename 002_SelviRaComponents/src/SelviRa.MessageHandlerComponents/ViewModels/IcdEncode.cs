/*
 * Defines a diagram component that encodes a message structure from a source variable into a
 * target variable, along with its code-generation service. The view model holds the message and
 * the two chosen variables, and ExportProperties turns them into an IcdEncodeModel.
 * GetCodeResourceServices hands that exported element to the nested ResourceService. The service
 * rebuilds the model from the element's key/value entries and fixes the import snippet in its
 * constructor. It produces the encode logic snippet on request through the caller's
 * ICodeManagementService.
 */
using System;
using System.Collections.Generic;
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
using SelviRa.MessageHandlerComponents.Models.ExportModel;

namespace SelviRa.MessageHandlerComponents.ViewModels
{
    public class IcdEncode : InvokableBase
    {
        const string TemplateUri = "pack://application:,,,/SelviRa.MessageHandlerComponents;component/Resource/Styles/MessageHandlerComponentsStyles.xaml";
        static ResourceDictionary templateDic;

        /// <summary>
        /// Runs once per type before the first instance is built, so templateDic is loaded before
        /// any constructor indexes it; if loading fails, no instance can be created.
        /// </summary>
        static IcdEncode()
        {       
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// Accepts only a non-null instance that differs from the current one; _Msg starts non-null
        /// and the setter never stores null, so the inner check always lets an accepted change
        /// through and raises Msg.
        /// </summary>
        public IcdMsgViewModel Msg
        {
            get { return _Msg; }
            set
            {
                if (value != null && _Msg != value) {
                    if (_Msg != null) {
                        _Msg = value;
                        RaisePropertyChanged("Msg");
                    }
                }
            }
        }
        private IcdMsgViewModel _Msg = new IcdMsgViewModel(new IcdMsg());

        private VariableInfoModel _SourceDataVariableItem;
        /// <summary>
        /// Null assignments are ignored, so once chosen the variable can be switched but not
        /// cleared through this property.
        /// </summary>
        public VariableInfoModel SourceDataVariableItem
        {
            get { return _SourceDataVariableItem; }
            set
            {
                if (_SourceDataVariableItem != value && value != null)
                    SetProperty(ref _SourceDataVariableItem, value);
            }
        }

        private VariableInfoModel _TargetDataVariableItem;
        public VariableInfoModel TargetDataVariableItem
        {
            get { return _TargetDataVariableItem; }
            set
            {
                if (_TargetDataVariableItem != value && value != null)
                    SetProperty(ref _TargetDataVariableItem, value);
            }
        }

        public IcdEncode() : base()
        {
            // The same complex-setting template fills both ComplexSettingTemplate and
            // SettingTemplate; an entry that is missing or not a ControlTemplate leaves the
            // property null.
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["IcdEncodeComplexSettingTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["IcdEncodeComplexSettingTemplate"] as ControlTemplate;

            Width = 150;
            ComponentStyle = Core.Helpers.ComponentViewStyle.CircleStyle;
            IsLink = true;
            IsResize = true;
            IsShowBorder = true;
        }

        /// <summary>
        /// The incoming dataModel argument is not used. A new IcdEncodeModel is filled by the base
        /// class, then given the message structure and both variable guids, which export as null
        /// when no variable was picked.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var exportProp = new IcdEncodeModel();
            base.ExportProperties(exportProp);

            exportProp.MsgStruct = Msg.MsgStruct.MsgDataInfo;
            exportProp.SourceVarGuid = SourceDataVariableItem?.Guid;
            exportProp.EncodeVarGuid = TargetDataVariableItem?.Guid;

            return exportProp;
        }

        public override List<Interfaces.ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var resourceService = new ResourceService(DataModel);
            return new List<Interfaces.ICodeResourceService>() { resourceService };
        }

        public class ResourceService : Interfaces.IPyCodeResourceService
        {
            IcdEncodeModel dataModel;
            /// <summary>
            /// 构造 IcdEncode 组件资源配置器
            /// </summary>
            /// <param name="eleModel">组件导出数据</param>
            public ResourceService(ElementModel eleModel)
            {
                dataModel = new IcdEncodeModel();
                // The element must be a Dictionary<string, Object> at run time or the cast throws
                // InvalidCastException; every key is copied onto the matching member of dataModel
                // through ObjHelper.SetProperty.
                foreach (var key in ((Dictionary<string, Object>)eleModel).Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, ((Dictionary<string, Object>)eleModel)[key]);
                }
                // MsgStruct and EncodeVarGuid are read again with typed access and overwrite what
                // the loop stored; SourceVarGuid keeps the loop's value.
                dataModel.MsgStruct = ObjHelper.GetProperty<MsgDataInfo>(eleModel, "MsgStruct");//报文数据结构
                dataModel.EncodeVarGuid = ObjHelper.GetProperty<string>(eleModel, "EncodeVarGuid");//编码后的 Bytes变量guid

                // The import snippet is fixed at construction: structure definition code, then
                // variable resource code, each followed by CRLF.
                this.ImportCodeSnippet = CodeGeneratorCoreHelper.GenMsgDataInfoDefineCode(this.dataModel.MsgStruct) + "\r\n";
                this.ImportCodeSnippet += CodeGeneratorCoreHelper.GenVariableResourceModel(this.dataModel.MsgStruct) + "\r\n";
            }
            public string ImportCodeSnippet { get; set; }
            public List<Model.CodeGeneratorModels.LibResource> DependentLibs
            {
                get
                {
                    return null;
                }
            }
            public List<VariableInfoModel> InternalVariables
            {
                get
                {
                    return null;
                }
            }

            public Interfaces.CodeGenerator.BlockResourceModel GetBlockResourceModel(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                // Without a management service the block carries null code. Otherwise the logic
                // snippet is indented one level; this null check is what keeps GetLogicCodeSnippet
                // from receiving a null service.
                if (varManageService == null) return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid, dataModel.Name, varManageService.Indent(this.GetLogicCodeSnippet(varManageService), 1));
            }
            public string GetImportCodeSnippet(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                return this.ImportCodeSnippet;
            }

            /// <summary>
            /// Resolves both guids to generated variable names through the service and passes them,
            /// source first, to the encode generator together with the message structure.
            /// </summary>
            public string GetLogicCodeSnippet(Interfaces.CodeGenerator.ICodeManagementService varManageService)
            {
                return CodeGeneratorCoreHelper.GetEncodeCodes(dataModel.MsgStruct,
                                                              varManageService.GetVarName(dataModel.SourceVarGuid),
                                                              varManageService.GetVarName(dataModel.EncodeVarGuid));
            }



        }
    }
}
