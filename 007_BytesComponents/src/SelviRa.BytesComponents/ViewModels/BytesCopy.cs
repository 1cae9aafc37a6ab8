/*
 * Designer view model for a block that copies a slice of one byte variable into another and emits
 * the matching Python code. The user picks input and output variables and enters offset, length
 * and target offset as text. CheckError validates these values, and ExportProperties writes them
 * into a BytesCopyModel. GetCodeResourceServices hands that model to the nested ResourceService,
 * which turns it into Python that calls the imported BytesOperate library. GetVariables also
 * offers one inner output variable, whose name is chosen once against the project's existing
 * variable names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using SelviRa.Model.Attributes;

namespace SelviRa.BytesComponents.ViewModels
{
    public class BytesCopy : InvokableBase
    {
        const string TemplateUri = "pack://application:,,,/SelviRa.BytesComponents;component/Resource/Styles/BytesComponentsStyles.xaml";
        /// <summary>
        /// Loaded once and shared by every instance; the constructor pulls its view and setting
        /// templates from it by key.
        /// </summary>
        private static ResourceDictionary templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };

        private string _InputVar = "";
        private VariableInfoModel _InputVariableItem;

        private VariableInfoModel _OutputVariableItem;

        /// <summary>
        /// The numeric settings are held as text bound to the editor, and the "0" defaults already
        /// pass CheckError.
        /// </summary>
        private string _offset = "0";
        private string _TagetOffset = "0";
        private string _len = "0";

        /// <summary>
        ///     输入变量
        /// </summary>
        public VariableInfoModel InputVariableItem
        {
            get => _InputVariableItem;
            set => SetProperty(ref _InputVariableItem, value);
        }


        /// <summary>
        ///     输出变量
        /// </summary>
        [CloneParameter(CloneMode.DeepClone)]
        public VariableInfoModel OutputVariableItem
        {
            get
            {
                // Lazily defaults to the first variable from GetVariables. With default arguments
                // the list is never empty, because the override appends its inner variable, so
                // First does not throw here.
                if (_OutputVariableItem == null) _OutputVariableItem = GetVariables().First();
                return _OutputVariableItem;
            }
            set => SetProperty(ref _OutputVariableItem, value);
        }

        public string InputVar { get => _InputVar; set => SetProperty(ref _InputVar, value); }

        /// <summary>
        /// 偏移量
        /// </summary>
        public string offset { get => _offset; set => SetProperty(ref _offset, value); }
        public string TagetOffset { get => _TagetOffset; set => SetProperty(ref _TagetOffset, value); }
        /// <summary>
        /// 长度
        /// </summary>
        public string len { get => _len; set => SetProperty(ref _len, value); }

        /// <summary>
        ///     获取运行时变量池
        /// </summary>
        /// <returns></returns>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var varList = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);

            // The inner variable gets a fresh guid on each call, but its name comes from
            // GetVarNewName, which returns the same cached name every time.
            if (isBuiltIncomponent)
                varList.Add(new VariableInfoModel
                {
                    Guid = NewInterneVariableGuid(),
                    VariableName = GetVarNewName("Bytes复制变量"),
                    VariableValue = "",
                    VariableType = VariableType.String,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = this.DisplayName
                });
            return varList;
        }
        [JsonIgnore]
        public List<string> varNames = new List<string>();
        /// <summary>
        /// Once set, this name is reused for the inner variable. Unlike varNames, it is not marked
        /// JsonIgnore.
        /// </summary>
        public string HistoryVarName="";

        /// <summary>
        ///     获取变量自动编号名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetVarNewName(string name)
        {
          
            // Example: if varNames holds name and name_1, the loop tries name_1 and then name_2,
            // and stores name_2. A name not in the list is kept as it is. Later calls skip all of
            // this and return the stored name, even if the argument differs.
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int i = 0;

                if (!varNames.Contains(name))
                {
                    name = name ?? "";
                }
                else
                {
                    var oldName = name;
                    while (varNames.Contains(name))
                    {
                        i++;
                        name = $"{oldName}_{i}";
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }

        public BytesCopy()
        {
            ViewTemplate = templateDic["BytesCopyViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["BytesCopySettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["BytesCopySettingTemplate"] as ControlTemplate;

            ComponentStyle = ComponentViewStyle.DesktopValueAndDesc;


            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
            // Fills varNames during construction, so the duplicate check in GetVarNewName has
            // names to compare against.
            GetVariablesName();
        }

        public void GetVariablesName()
        {
            varNames.Clear();
            // Takes a snapshot at call time; variables added to the project later are not seen
            // unless this runs again.
            foreach (var variable in SelviRa.Toolkit.ViewMdoels.EditorStudioViewModel.Instance.GetVariables(true, true))
            {
                varNames.Add(variable.VariableName);
            }
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var elementModel = new BytesCopyModel();
            // The base fills the shared element fields first. This method then adds its own
            // fields, storing variables by guid rather than by name.
            base.ExportProperties(elementModel);
            elementModel.InputVar = InputVariableItem?.Guid;
            elementModel.len = len;
            elementModel.offset = offset;
            elementModel.TagetOffset = TagetOffset;
            elementModel.OutputVariableGuid = OutputVariableItem?.Guid;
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

            // Each failing check overwrites ErrorText, so only the last failure is reported: if
            // both offset and len are non-numeric, the length message wins. The block passes only
            // when all three texts parse as int, which is the same condition int.Parse needs in
            // GetLogicCodeSnippet.
            if (InputVariableItem == null || OutputVariableItem == null)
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
            if (!int.TryParse(TagetOffset, out _))
            {
                this.ErrorText = "未输入目标偏移量";
            }

            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        ///     获取修改变量列表(输出变量的guid列表)
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var list = base.GetVariableChangeList(Keys);
            // The output variable is the one this block writes, so its guid is listed as changed.
            if (!string.IsNullOrEmpty(OutputVariableItem?.Guid)) list.Add(OutputVariableItem?.Guid);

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
            // Declares the BytesOperate assembly library, imported under the alias that the
            // generated code calls. The same entry is listed both as a library resource and as a
            // dependency.
            var pythonPackage = new LibResourceModel(LibTypeEnum.AssemblyLib, "BytesOperate", ImportTypeEnum.ImportAs, AssemblyName, "WINDHOVER_BytesOperate");
            resourceService.LibResourceModels.Add(pythonPackage);
            resourceService.DependentLibs.Add(new PythonLibResource(pythonPackage));
            list.Add(resourceService);
            return list;
        }


        /// <summary>
        /// Builds the Python for one block from an exported element model, without reference to the
        /// view model instance.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            private readonly BytesCopyModel dataModel;

            /// <summary>
            /// Returns a new empty list on every read; this block declares no internal variables of
            /// its own.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new BytesCopyModel();
                // Copies every key of the generic element model onto a typed BytesCopyModel
                // through ObjHelper.SetProperty, so the snippet can read typed fields.
                foreach (var key in DataModel.Keys) ObjHelper.SetProperty(dataModel, key, DataModel[key]);
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service no variable names can be resolved, so the
                // block is returned without code.
                if (varManageService == null)
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name);


                // The snippet is indented one level before it is wrapped in the block.
                var CodeSnippet = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, CodeSnippet);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return string.Empty;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // Variable guids from the model are resolved to their generated Python names.
                var InputVar = varManageService.GetVarName(dataModel.InputVar);
                var OutputVar = varManageService.GetVarName(dataModel.OutputVariableGuid);
                var Space = CodeSnippetSpaceStringHelper.tabSig;
                // The Python copies len bytes from offset of the input into TmpVar. If the output
                // is at least TagetOffset long, it keeps output[0:TagetOffset] and appends TmpVar;
                // otherwise it replaces the output with TmpVar. Example: a 10-byte output with
                // TagetOffset 4 and len 3 gives 4 kept bytes plus 3 copied, 7 in all, while a
                // 2-byte output becomes just the 3 copied bytes. int.Parse throws on non-integer
                // text.
                return $"TmpVar=WINDHOVER_BytesOperate.BytesCopy({InputVar},{int.Parse(dataModel.offset)},{int.Parse(dataModel.len)})\r\nif(len({OutputVar})>={int.Parse(dataModel.TagetOffset)}):\r\n{Space}ReplacedVar= {OutputVar}[{int.Parse(dataModel.TagetOffset)}:len({OutputVar})]\r\n{Space}{OutputVar}={OutputVar}[0:{int.Parse(dataModel.TagetOffset)}]+TmpVar\r\nelse:\r\n{Space}{OutputVar}=TmpVar\r\n";
            }
        }
    }
}
