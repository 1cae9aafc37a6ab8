/*
 * Represents a diagram element that calls another function element on the canvas. CallComponent is
 * the reference to the called function. Through it, MemberDefines and OutputParameterVariableType
 * read the called item's attributes from EditorStudioViewModel.Instance.TotalEditorItems, and
 * ExecuteRefreshParameters turns those definitions into a fresh ParameterList. ExportProperties
 * flattens the chosen function, the parameters and OutPutGuid into a FunctionCallModel.
 * GetCodeResourceServices hands that exported model to the nested ResourceService, which emits a
 * single indented "result = function(args)" line followed by a change-notification line for the
 * result variable.
 */
using SelviRa.BasicComponents.Models;
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElementModel = SelviRa.Model.ExportModel.ElementModel;

namespace SelviRa.BasicComponents.ViewModels
{
    public class FunctionCall : FunctionCallBase
    {
        #region 变量

        /// <summary>
        /// Backing field for CallComponent. ReplaceRelativeIds also mutates its Guid directly,
        /// bypassing the setter.
        /// </summary>
        private ComponentInfoModel _CallComponent;
        private DelegateCommand _OpenCallCommand;
        private ObservableCollection<ParameterInternalBaseModel> _ParameterList;
        private DelegateCommand _RefreshParametersCommand;

        #endregion


        #region 属性

        /// <summary>
        /// 调用的方法
        /// </summary>
        public override ComponentInfoModel CallComponent
        {
            get => _CallComponent;
            set
            {
                // The follow-up steps run only when TrySetPropRedoUndo returns true.
                if (this.TrySetPropRedoUndo(nameof(CallComponent), () => _CallComponent = value, value, _CallComponent))
                {
                    RaisePropertyChanged();
                    // The command's CanExecute depends on CallComponent being non-null, so it must
                    // be re-queried whenever the reference changes.
                    OpenCallCommand.RaiseCanExecuteChanged();

                    // While IsLoaded is false, the existing ParameterList is kept as-is. Once
                    // loaded, every change of the called function replaces the parameter list.
                    if (this.IsLoaded) ExecuteRefreshParameters();
                }
            }
        }

        /// <summary>
        /// 打开被调用函数
        /// </summary>
        [JsonIgnore]
        [CloneParameter(CloneMode.None)]
        public DelegateCommand OpenCallCommand => _OpenCallCommand ?? (_OpenCallCommand = new DelegateCommand(ExecuteOpenCallCommand,
                                                                            () => CallComponent != null));

        /// <summary>
        /// 打开被调用函数
        /// </summary>
        private void ExecuteOpenCallCommand()
        {
            if (CallComponent != null)
            {
                // The item is looked up by the called function's Guid; if no editor item has that
                // Guid, the command does nothing.
                var item = EditorStudioViewModel.Instance.GetEditorItem(CallComponent.Guid);
                if (item != null)
                {
                    item.MoveElementToCenter();
                }
            }
        }

        /// <summary>
        /// 被调用方法的输出变量的值
        /// </summary>
        [JsonIgnore]
        [CloneParameter(CloneMode.None)]
        public string OutputParameterVariableType=>
            (from x in EditorStudioViewModel.Instance.TotalEditorItems where x.Guid == CallComponent?.Guid  select x.GetAttribute("OutputVariableType")  as string)?.FirstOrDefault();

        /// <summary>
        /// 被调用方法的参数列表
        /// </summary>
        [JsonIgnore]
        [CloneParameter(CloneMode.None)]
        public ObservableCollection<ParameterInternalModel> MemberDefines => (from x in EditorStudioViewModel.Instance.TotalEditorItems where x.Guid == CallComponent?.Guid select x.GetAttribute("MemberDefines")  as ObservableCollection<ParameterInternalModel>).FirstOrDefault();



        /// <summary>
        /// 参数值列表
        /// </summary>
        public ObservableCollection<ParameterInternalBaseModel> ParameterList
        {
            get => _ParameterList;
            set
            {
                // Each entry gets this element as Father before the list is stored, so every
                // parameter points back to its owning call. A null value is stored without
                // touching any items.
                value?.ToList().ForEach(x => x.Father = this);
                SetProperty(ref _ParameterList, value);
            } 
        }

        /// <summary>
        /// 刷新参数
        /// </summary>
        [JsonIgnore]
        [CloneParameter(CloneMode.None)]
        public DelegateCommand RefreshParametersCommand => _RefreshParametersCommand ?? (_RefreshParametersCommand = new DelegateCommand(ExecuteRefreshParameters));

        /// <summary>
        /// Rebuilds ParameterList from the called function's current MemberDefines.
        /// </summary>
        private void ExecuteRefreshParameters()
        {
            // These two properties are recomputed on every read, so raising change lets bindings
            // re-query the called item.
            RaisePropertyChanged(nameof(MemberDefines));
            RaisePropertyChanged(nameof(OutputParameterVariableType));


            // Each definition becomes one new entry that copies its Guid, Name and VariableType
            // text. ObjectDefineGuid is not carried over, so a refresh drops any values chosen on
            // the previous entries. With no called function, or no MemberDefines on it, the result
            // is an empty list.
            ObservableCollection<ParameterInternalBaseModel> parameterList = new ObservableCollection<ParameterInternalBaseModel>();
            MemberDefines?.ToList().ForEach(x =>
            {
                var parameter = new ParameterInternalBaseModel();
                parameter.Guid = x.Guid;
                parameter.Name = x.Name;
                parameter.VariableTypeStr = x.VariableType.ToString();
                parameterList.Add(parameter);
            });

            // Assigning through the property, not the field, also sets Father on the new entries.
            ParameterList = parameterList;
        }
        #endregion

        #region -------------------其他--------------------------

        /// <summary>
        /// Pack URI of the resource dictionary that holds this element's templates.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        static ResourceDictionary templateDic;
        static FunctionCall()
        {
            // Loaded once per type in the static constructor; every instance then reads its
            // templates from this shared dictionary.
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }       

        /// <summary>
        /// 构造函数
        /// </summary>
        public FunctionCall()
        {
            // The three templates are looked up by key in the shared dictionary.
            ViewTemplate = templateDic["FunctionCallViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["FunctionCallSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["FunctionCallComplexSettingTemplate"] as ControlTemplate;
            ComponentStyle = SelviRa.Core.Helpers.ComponentViewStyle.Border;
            IsLink = true;
            IsResize = true;
            IsShowBorder = true;
            IsUnique = false;
            EnterLineCountLimit = 1;
            TargetLineCountLimit = 1;
            Width = 350;
            Height = 200;
            IsDoubleClickOpen = false;

            IsRunDebugOperation = true;
        }

        /// <summary>
        /// 导出属性
        /// </summary>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The dataModel argument is ignored; a new FunctionCallModel is always built, and the
            // base call fills the shared fields first.
            var model = new FunctionCallModel();
            base.ExportProperties(model);


            // Null when no function is chosen.
            model.CorrelationFunctionGuid = CallComponent?.Guid;
            var parameters = new List<ParameterBaseModel>();
            // Only Guid, Name and ObjectDefineGuid are exported per parameter; VariableTypeStr is
            // left out.
            ParameterList?.ToList().ForEach(x =>
            {
                var parameterBase = new ParameterBaseModel();
                parameterBase.Guid = x.Guid;
                parameterBase.Name = x.Name;
                parameterBase.ObjectDefineGuid = x.ObjectDefineGuid;
                parameters.Add(parameterBase);
            });
            model.ParameterList = parameters;
            model.OutputGuid = OutPutGuid;
            model.PythonCode = "";

            return model;
        }

        /// <summary>
        /// Guid of the variable that receives the call's return value. It is exported as OutputGuid
        /// and reported by GetVariableChangeList.
        /// </summary>
        public string OutPutGuid { get; set; }

        /// <summary>
        /// 通过关键字搜索是否包含关键字
        /// </summary>
        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        /// <summary>
        /// 检查是否可以作为目标关联
        /// </summary>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        /// <summary>
        /// 检查作为目标是否可以被关联
        /// </summary>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        /// <summary>
        /// 检查指定元素删除的影响
        /// </summary>
        /// <param name="deleteItem">要删除的元素</param>
        /// <returns></returns>
        public override bool DeleteItemCheckTarget(ILogicDesignItem deleteItem)
        {
            // 要删除的是关联函数
            if (deleteItem.Type.Equals(ComponentType.Function.ToString()) && CallComponent != null && CallComponent.Guid == deleteItem.Guid)
            {
                // Going through the setter means the change passes TrySetPropRedoUndo, and a
                // loaded element then refreshes to an empty parameter list.
                CallComponent = null;
            }

            return base.DeleteItemCheckTarget(deleteItem);
        }

        /// <summary>
        /// 替换相关Guid
        /// </summary>
        /// <param name="map"></param>
        public override void ReplaceRelativeIds(Dictionary<string, string> map)
        {
            base.ReplaceRelativeIds(map);

            // Each pair is applied in dictionary order, and the check uses the current Guid.
            // Example: with pairs a→b then b→c, a call to "a" ends as "c".
            foreach (var kv in map)
            {
                //如果是被调用的方法
                if (kv.Key == CallComponent?.Guid)
                {
                    // The Guid is changed on the existing object rather than assigning a new
                    // CallComponent, so no parameter refresh happens.
                    CallComponent.Guid = kv.Value;
                }

                //对象属性中的Guid
                if (ParameterList != null)
                {
                    foreach (var item in ParameterList)
                    {
                        // Parameter values that reference an object definition follow the same
                        // remapping.
                        if (item.ObjectDefineGuid == kv.Key) item.ObjectDefineGuid = kv.Value;                        
                    }
                }
            }
        }

        /// <summary>
        /// 更新通知
        /// </summary>
        public override void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Default)
        {
            base.RefreshNotification(designItem, refreshType);

            // Only a Default refresh coming from the called function re-raises the derived
            // properties. ParameterList itself is not rebuilt here; that takes
            // RefreshParametersCommand or a new CallComponent.
            if (refreshType == RefreshTypes.Default)
            {
                if (designItem.Guid == CallComponent?.Guid)
                {
                    RaisePropertyChanged(nameof(MemberDefines));
                    RaisePropertyChanged(nameof(OutputParameterVariableType));
                }
            }
        }

        /// <summary>
        /// 获取变量变化列表
        /// </summary>
        /// <param name="keys">要搜索的Key列表，传空则返回全部</param>
        /// <returns>如果当前为关联函数，则关联函数的输出变量可能会被赋值多次，因此需要处理</returns>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var list = base.GetVariableChangeList(Keys);

            // The output variable is reported as changed by this element whenever one is set.
            if (!string.IsNullOrEmpty(OutPutGuid)) list.Add(OutPutGuid);

            return list;
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="AttributeName"></param>
        /// <returns></returns>
        public override object GetAttribute(string AttributeName)
        {
            // nameof(AttributeName) is the literal "AttributeName", so only that name returns the
            // placeholder; every other name returns null. Other function calls therefore read no
            // MemberDefines or OutputVariableType from this element.
            if (AttributeName == nameof(AttributeName)) return "属性值";

            return default;
        }
        #endregion


        #region 服务类


        /// <summary>
        /// Exactly one service, built from the exported model.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {

            var list = new List<ICodeResourceService>();
            list.Add(new ResourceService(DataModel));
            return list;
        }

        /// <summary>
        /// Rebuilds a typed FunctionCallModel from the exported ElementModel and turns it into a
        /// code block for the call.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, IGetFuncCallBlockResourceModel
        {
            public List<string> ParameterGuidList { get; set; } = new List<string>();

            private FunctionCallModel dataModel;

            public ResourceService(ElementModel DataModel)
            {
                // Every exported key is first copied onto the typed model by name.
                dataModel = new FunctionCallModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }

                // These three values are then read again explicitly so the list and Guids come
                // through with their expected types.
                dataModel.ParameterList = ObjHelper.GetProperty<List<ParameterBaseModel>>(DataModel, "ParameterList");
                dataModel.CorrelationFunctionGuid = ObjHelper.GetProperty<string>(DataModel, "CorrelationFunctionGuid");
                dataModel.OutputGuid = ObjHelper.GetProperty<string>(DataModel, "OutputGuid");

                RefFuncGuid = dataModel.CorrelationFunctionGuid;
                // A missing parameter list leaves ParameterGuidList empty.
                if (dataModel.ParameterList != null)
                    foreach (ParameterBaseModel item in dataModel.ParameterList)
                    {
                        ParameterGuidList.Add(item.Guid);
                    }

                ResultVarGuid = dataModel.OutputGuid;
            }

            public string RefFuncGuid { get; set; }

            public string ResultVarGuid { get; set; }

            /// <summary>
            /// FuncCalledGuid, ArgumentGuids and ReturnVarGuid expose the same data under the
            /// interface's names.
            /// </summary>
            public string FuncCalledGuid => RefFuncGuid;

            public List<string> ArgumentGuids => ParameterGuidList;

            public string ReturnVarGuid => ResultVarGuid;

            public List<LibResource> DependentLibs { get; private set; }

            public List<SelviRa.Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }


            #region 代码生成器接口

            /// <summary>
            /// Builds a one-indent block of two lines: the call assignment, then the change
            /// notification for the result variable.
            /// </summary>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                var model = new BlockResourceModel(dataModel.Guid, dataModel.Name);

                var arguments = "";
                int i = 0;
                // Arguments are joined with ", " and none follows the last one. Example:
                // parameters whose variables are named x and y give "x, y"; no parameters give "".
                foreach (var parameter in dataModel.ParameterList)
                {
                    arguments += varManageService.GetVarName(parameter.Guid);
                    if (i != dataModel.ParameterList.Count - 1)
                        arguments += ", ";
                    i++;
                }

                var varName = varManageService.GetVarName(dataModel.OutputGuid);
                // Example: output variable r and function f give "<tab>r = f(x, y)", with the tab
                // text taken from GetTabSig(1).
                string CodeSnippet = varManageService.GetTabSig(1) + varName + " = " + varManageService.GetFuncName(dataModel.CorrelationFunctionGuid) + "(" + arguments + ")";
                // The notification line is joined with CRLF and uses the same indentation, so both
                // lines sit in the same block.
                CodeSnippet += "\r\n" + varManageService.GetTabSig(1) + SelviRa.CodeGenerator.Core.CodeGeneratorCoreHelper.GetVariableModifiedNotifyFuncCode(dataModel.OutputGuid,varName);

                model.CodeSnippet = CodeSnippet;
                return model;
            }

            /// <summary>
            /// Only the block snippet carries code; there are no import or logic snippets.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService) => null;
            public string GetLogicCodeSnippet(ICodeManagementService varManageService) => null;
            #endregion
        }

        #endregion


    }
}
