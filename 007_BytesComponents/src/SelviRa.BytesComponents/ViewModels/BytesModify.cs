/*
 * Designer view model for a block that overwrites bytes in a chosen variable with a typed value
 * and emits one Python assignment. The user picks the variable and the value, enters offset and
 * length as text, and chooses whether to modify part or all of the variable. PartModify and
 * AllModify act as a radio pair over one flag. ExportProperties writes these settings into a
 * BytesModifyModel, and the nested ResourceService turns that model into a call to the imported
 * BytesOperate library. The call's result is assigned back to the same variable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Core.Helpers;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;

using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using Newtonsoft.Json;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using System.Windows.Media.Effects;
using Prism.Mvvm;
using SelviRa.BytesComponents.Models.ExportModel;

namespace SelviRa.BytesComponents.ViewModels
{
    public class BytesModify : InvokableBase
    {
        const string TemplateUri = "pack://application:,,,/SelviRa.BytesComponents;component/Resource/Styles/BytesComponentsStyles.xaml";
        /// <summary>
        /// The same shared style dictionary as the copy block, read by key in the constructor.
        /// </summary>
        private static ResourceDictionary templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };

        private string _Value = "";



        private VarInputMode _inputMode = VarInputMode.Manual;

        private VariableInfoModel _InputVariableItem;

        private string _offset = "0";
        private string _len = "0";


        /// <summary>
        ///     输入变量
        /// </summary>


        public VariableInfoModel InputVariableItem
        {
            get => _InputVariableItem;
            set => SetProperty(ref _InputVariableItem, value);
        }


        public string offset { get => _offset; set => SetProperty(ref _offset, value); }
        public string len { get => _len; set => SetProperty(ref _len, value); }

        private bool _isPartModify;

        public bool isPartModify { get => _isPartModify; set => SetProperty(ref _isPartModify, value); }

        /// <summary>
        /// 需要修改的值
        /// </summary>
        public string Value { get => _Value; set => SetProperty(ref _Value, value); }

        public VarInputMode InputMode { get => _inputMode; set => SetProperty(ref _inputMode, value); }

        /// <summary>
        /// Bound alongside AllModify as two options over isPartModify. Setting it to true selects
        /// partial mode. Setting it to false is ignored, so unchecking one option changes nothing
        /// until the other is checked.
        /// </summary>
        public bool PartModify
        {
            get
            {
                if (isPartModify) return true;
                return false;
            }
            set
            {
                if (value)
                {
                    isPartModify = true;

                    // The isPartModify setter notifies only its own name, so this line raises the
                    // change for the property bound here.
                    RaisePropertyChanged(nameof(PartModify));
                }
            }
        }
        public bool AllModify
        {
            get
            {
                if (isPartModify) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    isPartModify = false;
                    // Same as PartModify, but for the whole-value option.
                    RaisePropertyChanged(nameof(AllModify));
                }
            }
        }
        public BytesModify()
        {
            ViewTemplate = templateDic["BytesModifyViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["BytesModifySettingTemplate"] as ControlTemplate;
            // The complex settings view reuses the plain settings template.
            ComplexSettingTemplate = templateDic["BytesModifySettingTemplate"] as ControlTemplate;

            ComponentStyle = ComponentViewStyle.DesktopValueAndDesc;


            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
        }


        /// <summary>
        ///     获取工程模型
        /// </summary>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var elementModel = new BytesModifyModel();
            // The mode flag is exported, but the two radio properties are not, since they derive
            // from it.
            base.ExportProperties(elementModel);
            elementModel.InputVar = InputVariableItem?.Guid;
            elementModel.len = len;
            elementModel.offset = offset;
            elementModel.Value = Value;
            elementModel.isPartModify = isPartModify;
            return elementModel;
        }



        /// <summary>
        ///     搜索
        /// </summary>
        /// <param name="Keyword"></param>
        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        /// <summary>
        ///     检测链接的对象是否接受此组件
        /// </summary>
        /// <returns></returns>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        /// <summary>
        ///     检测链接进来的对象是否接受
        /// </summary>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }


        /// <summary>
        ///     配置选项同步
        /// </summary>
        /// <param name="DataModel"></param>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        /// <summary>
        ///     检测组件数据模型
        /// </summary>
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";

            // Each failing check overwrites ErrorText, so only the last failure is passed to the
            // base. An empty Value also fails, with the variable message. offset and len must
            // parse as int, because the generated code calls int.Parse on them.
            if (InputVariableItem == null || string.IsNullOrEmpty(Value))
            {
                this.ErrorText = "未选择变量";
            }
            if (!int.TryParse(offset, out _))
            {
                this.ErrorText = "未输入偏移量";
            }
            if (!int.TryParse(len, out _))
            {
                this.ErrorText = "未输入长度";
            }

            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        ///     获取修改变量列表(输出变量的guid列表)
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var list = base.GetVariableChangeList(Keys);
            // This block writes its result back into the input variable, so the input guid is the
            // one listed as changed.
            if (!string.IsNullOrEmpty(InputVariableItem?.Guid)) list.Add(InputVariableItem?.Guid);

            return list;
        }

        /// <summary>
        ///     获取编译时资源服务
        /// </summary>
        /// <param name="DataModel"></param>
        /// <returns></returns>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var list = new List<ICodeResourceService>();
            var resourceService = new ResourceService(DataModel);
            // Same library declaration as the copy block: BytesOperate under the alias that the
            // snippet calls.
            var pythonPackage = new LibResourceModel(LibTypeEnum.AssemblyLib, "BytesOperate", ImportTypeEnum.ImportAs, AssemblyName, "WINDHOVER_BytesOperate");
            resourceService.LibResourceModels.Add(pythonPackage);
            resourceService.DependentLibs.Add(new PythonLibResource(pythonPackage));
            list.Add(resourceService);
            return list;
        }


        public class ResourceService : IPyCodeResourceService
        {
            private readonly BytesModifyModel dataModel;

            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new BytesModifyModel();
                // Copies each key of the generic model onto a typed BytesModifyModel.
                foreach (var key in DataModel.Keys) ObjHelper.SetProperty(dataModel, key, DataModel[key]);
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // With no code service there are no names to resolve, so the block carries no
                // code.
                if (varManageService == null)
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name);


                var CodeSnippet = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, CodeSnippet);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return string.Empty;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                var InputVar = varManageService.GetVarName(dataModel.InputVar);
                var Space = CodeSnippetSpaceStringHelper.tabSig;
                // 值写在 Python 的 '...' 中，按 Python 的读法转义
                var Value = dataModel.Value?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                // The input variable is both the argument and the target of the assignment. The
                // bool interpolates as True or False, which are Python literals. Value was escaped
                // with backslashes doubled first, so the escapes added afterwards are not doubled
                // again; a'b therefore reaches Python as 'a\'b', and a null Value gives ''.
                // int.Parse throws on non-integer offset or len text.
                return $"{InputVar}=WINDHOVER_BytesOperate.BytesModify({InputVar},{dataModel.isPartModify},{int.Parse(dataModel.offset)},{int.Parse(dataModel.len)},'{Value}')";
            }
        }
    }
}
