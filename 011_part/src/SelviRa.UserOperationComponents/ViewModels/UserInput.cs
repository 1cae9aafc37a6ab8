/*
 * Defines a design-time component that asks the user for values of chosen variables and turns its
 * settings into Python code. The editable rows live in ObservableInputVariableInfos, a collection
 * of InputVariableInfoViewModel that is built lazily from the plain InputVariableInfos list and
 * kept in step with it by a CollectionChanged handler, so the plain list is what gets exported.
 * ExportProperties writes the settings into a UserInputModel. GetCodeResourceServices hands an
 * exported model to the nested ResourceService, which rebuilds a UserInputModel from its keys and
 * emits Python that fills a SendMsgData dict and stores the result of the service's input-request
 * call in RecvMsgData.
 */
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.UserOperationComponents.Models.ExportModel;
using SelviRa.UserOperationComponents.Utilitys;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelviRa.UserOperationComponents.ViewModels
{
    public class UserInput : InvokableBase
    {
        private VarInputMode _inputMode = VarInputMode.Manual;
        public VarInputMode InputMode { get { return _inputMode; } set { SetProperty(ref _inputMode, value); } }

        private VarInputMode _inputMode2 = VarInputMode.Manual;
        public VarInputMode InputMode2 { get { return _inputMode2; } set { SetProperty(ref _inputMode2, value); } }

        private const string TemplateUri = "pack://application:,,,/SelviRa.UserOperationComponents;component/Resource/Styles/UserOperationComponentsStyles.xaml";

        /// <summary>
        /// Loaded once for the type and shared by every instance, and the constructor picks its
        /// templates out of it by key.
        /// </summary>
        private static ResourceDictionary templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };

        /// <summary>
        /// The plain list that is exported, that ObservableInputVariableInfos is built from, and
        /// that it mirrors afterwards.
        /// </summary>
        public List<InputVariableInfo> InputVariableInfos = new List<InputVariableInfo>();

        public UserInput()
        {
            // The as cast yields null when the entry is not a ControlTemplate.
            ViewTemplate = templateDic["UserInputViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UserInputSettingTemplate"] as ControlTemplate;
            // The complex settings view reuses the same template as the simple settings view.
            ComplexSettingTemplate = templateDic["UserInputSettingTemplate"] as ControlTemplate;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
            this.ComponentStyle = ComponentViewStyle.展示列表;
        }

        private string _tipContext;

        public string TipContext
        {
            get => _tipContext;
            set => SetProperty(ref _tipContext, value);
        }

        private string _tipContent;

        public string TipContent
        {
            get => _tipContent;
            set => SetProperty(ref _tipContent, value);
        }

        private TipRunMode _tipRunMode;

        public TipRunMode TipRunMode
        {
            get => _tipRunMode;
            set => SetProperty(ref _tipRunMode, value);
        }

        #region Json导出
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The dataModel argument is not used, and a fresh UserInputModel is filled first with
            // the base class's common properties and then with this component's own.
            var tmpDataModel = new UserInputModel();
            base.ExportProperties(tmpDataModel);
            tmpDataModel.InputVariableInfos = this.InputVariableInfos;
            tmpDataModel.TipContent = this.TipContent;
            tmpDataModel.TipContext = this.TipContext;
            // Stored as its int value, which ResourceService reads back as an int.
            tmpDataModel.TipRunMode = (int)this.TipRunMode;
            return tmpDataModel;
        }
        #endregion

        #region 搜索
        /// <summary>
        /// 搜索func实现
        /// </summary>
        /// <param name="Keyword"></param>
        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }
        #endregion

        #region 连接规则
        /// <summary>
        /// 可连接目标检查
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }


        /// <summary>
        /// ///被动链接检查
        /// </summary>
        /// <param name="item"></param>
        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }
        #endregion

        /// <summary>
        /// 数据同步
        /// </summary>
        /// <param name="DataModel"></param>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }

        private DelegateCommand _newEnumMeanningItem;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand NewEnumMeanningItem => _newEnumMeanningItem ?? (_newEnumMeanningItem = new DelegateCommand(AddMsgFunc));

        public void AddMsgFunc()
        {
            // Ids are 1-based positions, so with three rows the new one gets Id 4.
            var inputVariable = new InputVariableInfoViewModel(new InputVariableInfo()) { Id = ObservableInputVariableInfos.Count + 1 };

            ObservableInputVariableInfos.Add(inputVariable);
        }

        private DelegateCommand<DataGrid> _deleteEnumMeanningItem;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<DataGrid> DeleteEnumMeanningItem => _deleteEnumMeanningItem ?? (_deleteEnumMeanningItem = new DelegateCommand<DataGrid>(dataGrid =>
        {
            var selectedItems = new List<InputVariableInfoViewModel>();
            // SelectedItems is copied first because removing rows shrinks the selection, which
            // would change the collection while it is being enumerated.
            foreach (InputVariableInfoViewModel model in dataGrid.SelectedItems)
            {
                selectedItems.Add(model);
            }

            foreach (InputVariableInfoViewModel inputVariable in selectedItems)
            {
                // Each removal raises CollectionChanged, which also drops the wrapped model from
                // InputVariableInfos.
                ObservableInputVariableInfos.Remove(inputVariable);
            }

            // Renumbers so that Ids stay 1..n with no gaps, so deleting Id 2 from 1,2,3 leaves
            // 1,2.
            for (int index = 0; index < ObservableInputVariableInfos.Count; index++)
            {
                ObservableInputVariableInfos[index].Id = index + 1;
            }
        }));

        private ObservableCollection<InputVariableInfoViewModel> _ObservableInputVariableInfos;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public ObservableCollection<InputVariableInfoViewModel> ObservableInputVariableInfos
        {
            get
            {
                // Built on first read and ordered by Id, so rows appear in their saved order
                // whatever order the list holds them in.
                if (_ObservableInputVariableInfos == null)
                {
                    _ObservableInputVariableInfos = new ObservableCollection<InputVariableInfoViewModel>();
                    foreach (InputVariableInfo item in InputVariableInfos.OrderBy(x => x.Id))
                    {
                        _ObservableInputVariableInfos.Add(new InputVariableInfoViewModel(item));
                    }
                    // Subscribed only after filling, so the initial Adds do not copy the models
                    // into InputVariableInfos a second time.
                    _ObservableInputVariableInfos.CollectionChanged += _ObservableInputVariableInfos_CollectionChanged;
                }

                return _ObservableInputVariableInfos;
            }
            set
            {
                _ObservableInputVariableInfos = value;
                // Rebuilds the plain list from the new rows so that export sees exactly the rows
                // the grid shows.
                InputVariableInfos.Clear();

                foreach (InputVariableInfoViewModel item in value)
                {
                    InputVariableInfos.Add(item.InputVariableInfo);
                }
                this.RaisePropertyChanged(nameof(ObservableInputVariableInfos));
            }
        }

        private void DataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            // Commits a pending row edit so that values typed into the grid reach the view models
            // before the grid goes away.
            dataGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        private void _ObservableInputVariableInfos_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (InputVariableInfoViewModel item in e.NewItems)
                    {
                        InputVariableInfos.Add(item.InputVariableInfo);
                    }
                    break;
                // Replace, Move and Reset leave InputVariableInfos unchanged.
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (InputVariableInfoViewModel item in e.OldItems)
                    {
                        InputVariableInfos.Remove(item.InputVariableInfo);
                    }
                    break;
                default:
                    break;
            }
        }

        #region 组件转代码
        /// <summary>
        /// Json转代码
        /// </summary>
        /// <param name="DataModel"></param>
        /// <returns></returns>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> resources = new List<ICodeResourceService>();
            ResourceService resourceService = new ResourceService(DataModel);
            resources.Add(resourceService);
            return resources;
        }


        public class ResourceService : IPyCodeResourceService, IGetBlockResourceModel, IExecuteComponent
        {
            UserInputModel dataModel;

            public ResourceService(ElementModel DataModel)
            {
                // Starts from an empty model and copies every key of the exported element onto the
                // matching property.
                dataModel = new UserInputModel();

                foreach (string key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }

                // These two values are read again with explicit types after the generic copy.
                dataModel.InputVariableInfos = ObjHelper.GetProperty<List<InputVariableInfo>>(DataModel, "InputVariableInfos");
                dataModel.TipRunMode = ObjHelper.GetProperty<int>(DataModel, "TipRunMode");
            }

            public List<LibResource> DependentLibs => null;

            public List<VariableInfoModel> InternalVariables => null;

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code service, only the guid and name are returned, with null code.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                // The logic snippet is indented one level by the service before being wrapped with
                // the component's guid and name.
                string rtnStr = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, rtnStr);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return "";
            }


            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // Requires dataModel.InputVariableInfos to be non-null. The emitted Python uses
                // CRLF line ends, and with no variables this part is just Varproperties=[].
                string VarpropertiesCode = "Varproperties=[]\r\n";
                foreach (InputVariableInfo item in dataModel.InputVariableInfos)
                {
                    VarpropertiesCode += "var={}\r\n";
                    // The name and tip go through PythonString.Escape inside double quotes, the
                    // guid is inserted as it is, and the type goes in as a bare number, so type 2
                    // becomes var['VarType']=2.
                    VarpropertiesCode += string.Format("var['Guid']=\"{0}\"\r\nvar['VarName']=\"{1}\"\r\nvar['VarType']={2}\r\nvar['Notes'] =\"{3}\"",
                    item.VariableGuid,
                    PythonString.Escape(item.VariableName),
                    item.VariableType,
                    PythonString.Escape(item.InputTip)) +"\r\n";
                    VarpropertiesCode += "Varproperties.append(var)\r\n";
                }
                // Title, StyleType and Tips come from TipContext, the int TipRunMode and
                // TipContent, and the list built above is attached last.
                string topVariableCode = "SendMsgData={}\r\n"+ VarpropertiesCode + string.Format("SendMsgData['Title']=\"{0}\"\r\nSendMsgData['StyleType']={1}\r\nSendMsgData['Tips']=\"{2}\"\r\nSendMsgData['Varproperties']=Varproperties",
                    PythonString.Escape(dataModel.TipContext),
                    dataModel.TipRunMode,
                    PythonString.Escape(dataModel.TipContent)) + "\r\n";


                // The service supplies the call that sends SendMsgData, and its result is assigned
                // to RecvMsgData.
                return $"{topVariableCode}RecvMsgData={varManageService.GetInputRequestFuncCode("SendMsgData")}";
            }
        }

        #endregion
    }
}
