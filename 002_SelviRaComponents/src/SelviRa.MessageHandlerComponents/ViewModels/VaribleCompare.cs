/*
 * Defines an editor component that compares two array variables element by element on chosen pairs
 * of members, and emits Python code that performs the comparison. At design time, the user picks
 * list A and list B and fills a table of member pairs, either by hand or by auto-matching equal
 * flattened member names. The component also declares three built-in variables: a bool result, a
 * match list and a no-match list. It also declares a save structure with two object members typed
 * by A's and B's element structures. ExportProperties writes all of this into a
 * VaribleCompareModel. The nested ResourceService reads that model back and turns it into the
 * generated loop.
 */
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System;
using System.Windows;
using Control = System.Windows.Controls.Control;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using SelviRa.Model.Attributes;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces;
using SelviRa.Model.Enums;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel;
using SelviRa.MessageHandlerComponents.Models.ExportModel;

namespace SelviRa.MessageHandlerComponents.ViewModels
{
    /// <summary>
    /// 变量对比组件
    /// </summary>
    public class VaribleCompare : InvokableBase
    {
        /// <summary>
        /// Pack URI of the resource dictionary that holds this component's view and setting
        /// templates; the instance constructor looks the templates up by key in it.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.MessageHandlerComponents;component/Resource/Styles/MessageHandlerComponentsStyles.xaml";
        private static ResourceDictionary templateDic;
        /// <summary>
        /// Loads the dictionary once for the type, so every instance reads its templates from the
        /// same shared ResourceDictionary.
        /// </summary>
        static VaribleCompare()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// Zero-based start offset into list A, kept as text for binding. GetLogicCodeSnippet reads
        /// it with int.Parse, so text that is not an integer throws FormatException when code is
        /// generated.
        /// </summary>
        private string _InitialPositionValueA = "0";
        /// <summary>
        /// 起始位置值
        /// </summary>
        public string InitialPositionValueA
        {
            get { return _InitialPositionValueA; }
            set { SetProperty(ref _InitialPositionValueA, value); }
        }
        /// <summary>
        /// Start offset into list B, with the same parsing rule as list A's offset.
        /// </summary>
        private string _InitialPositionValueB = "0";
        /// <summary>
        /// 起始位置值
        /// </summary>
        public string InitialPositionValueB
        {
            get { return _InitialPositionValueB; }
            set { SetProperty(ref _InitialPositionValueB, value); }
        }
        /// <summary>
        /// Element structure guids of the selected A and B variables. GetStructures uses them to
        /// type the ObjectA and ObjectB members of the save structure, and they are exported for
        /// code generation.
        /// </summary>
        public string VariableListAObjectDefineGuid = "";
        public string VariableListBObjectDefineGuid = "";

        private VariableInfoModel _ListAVariableItem;
        public VariableInfoModel ListAVariableItem
        {
            get { return _ListAVariableItem; }
            set
            {
                // Null and unchanged values are ignored, so a binding cannot clear the selection.
                // The structure guid is copied only while LogicDesign is set.
                if (_ListAVariableItem != value)
                {
                    if (value != null)
                    {
                        SetProperty(ref _ListAVariableItem, value);
                        if(LogicDesign!=null) VariableListAObjectDefineGuid = _ListAVariableItem.ObjectDefineGuid;
                    }
                }
            }
        }
        private VariableInfoModel _ListBVariableItem;
        public VariableInfoModel ListBVariableItem
        {
            get { return _ListBVariableItem; }
            set
            {
                // Same rules as list A: null and repeated values are ignored, and the B guid is
                // copied only while LogicDesign is set.
                if (_ListBVariableItem != value)
                {
                    if (value != null)
                    {
                        SetProperty(ref _ListBVariableItem, value);
                        if (LogicDesign != null) VariableListBObjectDefineGuid = _ListBVariableItem.ObjectDefineGuid;
                    }
                }
            }
        }

        private VariableInfoModel _MatchResultVariableItem;
        [CloneParameter]
        public VariableInfoModel MatchResultVariableItem
        {
            get
            {
                // Falls back to index 0 of GetVariables(). The three built-in variables are
                // appended after the base list, so they sit at indexes 0 to 2 only when the base
                // contributes none.
                if (_MatchResultVariableItem==null)
                {
                    _MatchResultVariableItem = GetVariables()[0];
                }
                return _MatchResultVariableItem;
            }
            set { SetProperty(ref _MatchResultVariableItem, value); }
        }

        private VariableInfoModel _MatchListVariableItem;
        [CloneParameter]
        public VariableInfoModel MatchListVariableItem
        {
            get
            {
                // Lazy default from index 1 of GetVariables(), under the same ordering rule as the
                // match-result variable.
                if (_MatchListVariableItem == null)
                {
                    _MatchListVariableItem = GetVariables()[1];
                }
                return _MatchListVariableItem;
            }
            set { SetProperty(ref _MatchListVariableItem, value); }
        }

        private VariableInfoModel _NoMatchListVariableItem;
        [CloneParameter]
        public VariableInfoModel NoMatchListVariableItem
        {
            get
            {
                // Lazy default from index 2 of GetVariables(), under the same ordering rule as the
                // match-result variable.
                if (_NoMatchListVariableItem == null)
                {
                    _NoMatchListVariableItem = GetVariables()[2];
                }
                return _NoMatchListVariableItem;
            }
            set { SetProperty(ref _NoMatchListVariableItem, value); }
        }

        /// <summary>
        /// Names of variables already in the editor, captured by GetVariablesName; GetVarNewName
        /// avoids them when naming the built-in variables.
        /// </summary>
        [JsonIgnore]
        public List<string> varNames=new List<string>();

        private VariableContrastItem _seleteVariableContrastItem;
        public VariableContrastItem SeleteVariableContrastItem
        {
            get
            {
                // Created empty on first read, so DeleteItemCommand always passes a non-null item;
                // removing an item that is not in the list leaves the list unchanged.
                if(_seleteVariableContrastItem==null) _seleteVariableContrastItem = new VariableContrastItem();
                return _seleteVariableContrastItem;
            }
            set { SetProperty(ref _seleteVariableContrastItem, value); }
        }
        /// <summary>
        /// Backing list of comparison pairs; it is the list that is exported and later turned into
        /// the generated condition.
        /// </summary>
        public List<VariableContrastItem> VariableContrastItems = new List<VariableContrastItem>();
        public ObservableCollection<VariableContrastItem> ContrastItems
        {
            get
            {
                // Each read builds a new collection from the backing list, so adding to or
                // removing from the returned collection does not change VariableContrastItems. The
                // commands edit the list and then raise ContrastItems so the view rebinds.
                return new ObservableCollection<VariableContrastItem>(VariableContrastItems);
            }
            set
            {
                // The test compares against a newly built collection by reference, so any
                // assignment replaces the backing list and raises the change. AutoGenerateCommand
                // relies on this to clear the table.
                if (value != new ObservableCollection<VariableContrastItem>(VariableContrastItems))
                {
                    VariableContrastItems = value.ToList();
                    RaisePropertyChanged();
                }
            }
        }

        private DelegateCommand _addItemCommand;
        [CloneParameter]
        [JsonIgnore]
        public DelegateCommand AddItemCommand
        {
            get
            {
                if (_addItemCommand == null)
                {
                    _addItemCommand = new DelegateCommand(() =>
                    {
                        // Adding needs both lists selected and both element structures present in
                        // LogicDesign; otherwise the command does nothing.
                        if (ListAVariableItem != null && ListBVariableItem != null)
                        {
                            var objectDefines = this.LogicDesign.GetStructures();                           
                            var objectDefineA = objectDefines.Where(x => x.Guid == ListAVariableItem.ObjectDefineGuid).FirstOrDefault();
                            var objectDefineB = objectDefines.Where(x => x.Guid == ListBVariableItem.ObjectDefineGuid).FirstOrDefault();
                            if (objectDefineA == null || objectDefineB == null) return;
                            // Candidates are the direct member names of each element structure,
                            // not the flattened names. A pair that picks an object-typed member
                            // finds no flattened leaf at code generation and becomes True.
                            List<string> SigListA = objectDefineA.MemberDefines.Select(x => x.VariableName).ToList();
                            List<string> SigListB = objectDefineB.MemberDefines.Select(x => x.VariableName).ToList();
                            List<string> matchMethod = new List<string>() { "相等" };
                            // Index is one-based and taken before the add; with two rows present,
                            // the new row gets Index 3.
                            VariableContrastItems.Add(new VariableContrastItem()
                            {
                                Index = VariableContrastItems.Count + 1,
                                SiganlNameACollection = new ObservableCollection<string>(SigListA),
                                SiganlNameBCollection = new ObservableCollection<string>(SigListB),
                                MatchMethodCollection = new ObservableCollection<string>(matchMethod),
                                MatchMethod = matchMethod[0]
                            });
                            RaisePropertyChanged("ContrastItems");
                        }
                    });
                }
                return _addItemCommand;
            }
        }

        private DelegateCommand _deleteItemCommand;
        [CloneParameter]
        [JsonIgnore]
        public DelegateCommand DeleteItemCommand
        {
            get
            {
                if (_deleteItemCommand == null)
                {
                    _deleteItemCommand = new DelegateCommand(() =>
                    {
                        // After removal, the rows are renumbered 1..n so Index stays contiguous;
                        // deleting row 2 of 3 leaves rows numbered 1 and 2.
                        VariableContrastItems.Remove(SeleteVariableContrastItem);
                        for (int i = 0; i < VariableContrastItems.Count; i++)
                        {
                            VariableContrastItems[i].Index = i + 1;
                        }
                        RaisePropertyChanged("ContrastItems");
                    });
                }
                return _deleteItemCommand;
            }
        }

        private DelegateCommand _deleteAllCommand;
        [CloneParameter]
        [JsonIgnore]
        public DelegateCommand DeleteAllCommand
        {
            get
            {
                if (_deleteAllCommand == null)
                {
                    _deleteAllCommand = new DelegateCommand(() =>
                    {
                        // Empties the backing list and notifies, so the view rebinds to an empty
                        // copy.
                        VariableContrastItems.Clear();
                        RaisePropertyChanged("ContrastItems");
                    });
                }
                return _deleteAllCommand;
            }
        }

        private DelegateCommand _autoGenerateCommand;
        [CloneParameter]
        [JsonIgnore]
        public DelegateCommand AutoGenerateCommand
        {
            get
            {
                if (_autoGenerateCommand == null)
                {
                    _autoGenerateCommand = new DelegateCommand(() =>
                    {
                        // Clears the existing pairs through the ContrastItems setter before
                        // matching, so regeneration replaces the table rather than appending to
                        // it.
                        ContrastItems = new ObservableCollection<VariableContrastItem>();
                        if (ListAVariableItem != null && ListBVariableItem != null)
                        {
                            var objectDefines = this.LogicDesign.GetStructures();
                            var objectDefineA = objectDefines.Where(x => x.Guid == ListAVariableItem.ObjectDefineGuid).FirstOrDefault();
                            var objectDefineB = objectDefines.Where(x => x.Guid == ListBVariableItem.ObjectDefineGuid).FirstOrDefault();
                            // Matching runs only when both selections are arrays and both element
                            // structures resolve; otherwise the table stays empty.
                            if (ListAVariableItem.VariableType == VariableType.Array && ListBVariableItem.VariableType == VariableType.Array && objectDefineA != null && objectDefineB != null)
                            {
                                Dictionary<string,string> SigListA = GetObjectAllMemberName(objectDefineA, "");
                                Dictionary<string, string> SigListB = GetObjectAllMemberName(objectDefineB, "");
                                List<string> SigListAName = SigListA.Select(x => x.Value).ToList();
                                List<string> SigListBName = SigListB.Select(x => x.Value).ToList();
                                List<string> matchMethod = new List<string>() { "相等" };
                                foreach (var item in SigListA)
                                {
                                    // Pairs are made only for flattened names present on both
                                    // sides. Example: A flattens to Id, Pos_X, Pos_Y and B to Id,
                                    // Pos_X, giving pairs Id–Id and Pos_X–Pos_X.
                                    int matchCount = SigListB.Where(x => x.Key == item.Key).Count();
                                    if(matchCount>0)
                                    {
                                        // Index uses ContrastItems.Count, which is the current
                                        // size of the backing list, so rows are numbered 1, 2, 3
                                        // in match order.
                                        VariableContrastItems.Add(new VariableContrastItem()
                                        {
                                            Index = ContrastItems.Count + 1,
                                            SiganlNameACollection = new ObservableCollection<string>(SigListAName),
                                            SiganlNameBCollection = new ObservableCollection<string>(SigListBName),
                                            MatchMethodCollection = new ObservableCollection<string>(matchMethod),
                                            SiganlNameA = item.Value,
                                            SiganlNameB = SigListB[item.Key],
                                            MatchMethod = matchMethod[0]
                                        });
                                        RaisePropertyChanged("ContrastItems");
                                    }
                                }
                            }
                        }
                    });
                }
                return _autoGenerateCommand;
            }
        }

        /// <summary>
        /// Recursively flattens a structure into leaf member names, with key and value both holding
        /// the flattened name. Object-typed members are expanded with the prefix "name_", so member
        /// Pos containing X yields "Pos_X". A referenced structure must exist in LogicDesign,
        /// because the recursive call reads its MemberDefines.
        /// </summary>
        public Dictionary<string, string> GetObjectAllMemberName(StructureInfoModel objectDefine, string prefixName)
        {
            Dictionary<string, string> result_Names = new Dictionary<string, string>();
            foreach (var item in objectDefine.MemberDefines)
            {
                if (item.VariableType == VariableType.Object)
                {
                    var memberObjectDefine = LogicDesign.GetStructures().Where(x => x.Guid == item.ObjectDefineGuid).FirstOrDefault();
                    // Merging with ToDictionary, or the Add below, throws ArgumentException if two
                    // paths flatten to the same name. Example: a leaf named A_B next to an object
                    // A with member B.
                    result_Names = result_Names.Concat(GetObjectAllMemberName(memberObjectDefine, prefixName + item.VariableName + "_")).ToDictionary(kv => kv.Key, kv => kv.Value);
                }
                else
                {
                    result_Names.Add(prefixName + item.VariableName, prefixName + item.VariableName);
                }
            }
            return result_Names;
        }
        /// <summary>
        /// Remembered names of the three built-in variables; once set, GetVarNewName returns them,
        /// so the names stay stable across repeated GetVariables calls.
        /// </summary>
        public string MatchResultHistoryVarName = "";
        public string MatchListHistoryVarName = "";
        public string NoMatchListHistoryVarName = "";
        /// <summary>
        /// Picks a free name only the first time, when the history value is empty. A taken name
        /// gets _1, _2 and so on appended: if name and name_1 are both in use, the result is
        /// name_2. Later calls ignore the name argument and return the stored value.
        /// </summary>
        public string GetVarNewName(string name, ref string HistoryVarName)
        {
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int adder = 0;
                // When the name is not in use it is kept, and null becomes an empty string.
                if (varNames.Contains(name)==false)
                {
                    name = name ?? "";
                }
                else
                {
                    var orginalName = name;
                    while (varNames.Contains(name))
                    {
                        adder++;
                        name = string.Format("{0}_{1}", orginalName, adder);
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }
        /// <summary>
        /// Binds the templates and display flags, then takes a snapshot of existing variable names
        /// before any built-in variable is named.
        /// </summary>
        public VaribleCompare()
        {
            ViewTemplate = templateDic["VariableCompareViewTemplate"] as ControlTemplate;
            // The setting template and the complex setting template are read from the same
            // dictionary key.
            SettingTemplate = templateDic["VariableCompareComplexSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["VariableCompareComplexSettingTemplate"] as ControlTemplate;
            base.ComponentStyle = Core.Helpers.ComponentViewStyle.OnlyIcon;
            base.IsLink = true;
            base.IsResize = true;
            base.IsShowBorder = true;
            GetVariablesName();
        }

        /// <summary>
        /// Rebuilds varNames from the editor's current variables; names created after this snapshot
        /// are not seen by GetVarNewName.
        /// </summary>
        public void GetVariablesName()
        {
            varNames.Clear();
            var Vars = EditorStudioViewModel.Instance.GetVariables();
            foreach (var item in Vars)
            {
                varNames.Add(item.VariableName);
            }
        }

        /// <summary>
        /// Guid of the save structure, overwritten on every GetStructures call; it is exported so
        /// code generation can resolve the Python class for the result objects.
        /// </summary>
        public string SaveStructguid = "";
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // Calling GetStructures here also refreshes SaveStructguid. It returns the save
            // structure appended after the base structures, and that structure is entry 0 only
            // when the base list is empty.
            var structures = GetStructures(false);
            List<VariableInfoModel> variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            // The three built-in variables are added only when built-in component variables are
            // requested, in the fixed order result, match list, no-match list.
            if (isBuiltIncomponent)
            {
                variables.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("对比结果",ref MatchResultHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Bool,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = "对比结果"
                });
                // The match list and no-match list are arrays of objects typed by structures[0],
                // which the generated code fills with instances of the save structure's class.
                variables.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(2),
                    VariableName = GetVarNewName("匹配列表", ref MatchListHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Array,
                    ObjectDefineGuid = structures[0].Guid,
                    ArrayItemType = VariableType.Object,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = "匹配列表"
                });
                variables.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(3),
                    VariableName = GetVarNewName("不匹配列表", ref NoMatchListHistoryVarName),
                    VariableValue = "",
                    VariableType = VariableType.Array,
                    ObjectDefineGuid = structures[0].Guid,
                    ArrayItemType = VariableType.Object,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId,
                    Description = "不匹配列表"
                });
            }

            return variables;
        }

        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structures = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            // The save structure is added only when built-in component structures are requested;
            // the guid of each of its two members is new on every call.
            if (isBuiltIncomponent)
            {
                StructureInfoModel structure = new StructureInfoModel();
                structure.Guid = NewInterneStructureGuid(1);
                SaveStructguid = structure.Guid;
                structure.StructureName = "变量对比保存数据的结构";
                structure.Region = Region;
                structure.VariableSource = VariableSourceEnum.InnerVariable;
                structure.FatherId = FatherId;
                structure.Description = DisplayName;
                structure.MemberDefines = new List<VariableInfoModel>();
                // ObjectA holds one element of list A and ObjectB one element of list B; their
                // types follow the guids copied in the ListA and ListB setters.
                structure.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "ObjectA",
                    VariableType = VariableType.Object,
                    ObjectDefineGuid = VariableListAObjectDefineGuid,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId
                });
                structure.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "ObjectB",
                    VariableType = VariableType.Object,
                    ObjectDefineGuid = VariableListBObjectDefineGuid,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId
                });
                structures.Add(structure);
            }
            return structures;
        }
        /// <summary>
        /// The argument is not used; the model is always a new VaribleCompareModel. Reading the
        /// three result properties here may fill their lazy defaults through GetVariables.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var DataModel = new VaribleCompareModel();
            base.ExportProperties(DataModel);
            DataModel.InitialPositionValueA = InitialPositionValueA;           
            DataModel.InitialPositionValueB = InitialPositionValueB;           
            DataModel.SelVariableListAGuid = ListAVariableItem?.Guid;
            DataModel.SelVariableListBGuid = ListBVariableItem?.Guid;
            DataModel.MatchResultVariableGuid = MatchResultVariableItem?.Guid;
            DataModel.MatchListVariableGuid = MatchListVariableItem?.Guid;
            DataModel.NoMatchListVariableGuid = NoMatchListVariableItem?.Guid;
            // The pair list is assigned as is; ResourceService later reads it back under the key
            // VariableContrastItems.
            DataModel.VariableContrastItems = VariableContrastItems;
            DataModel.VariableListAObjectDefineGuid = VariableListAObjectDefineGuid;
            DataModel.VariableListBObjectDefineGuid = VariableListBObjectDefineGuid;
            DataModel.SaveStructguid = SaveStructguid;
            return DataModel;
        }

        public override string CheckError(string ErrorText = null)
        {
            // ErrorText is reset first, so a message from an earlier check does not survive once
            // both lists are selected.
            this.ErrorText = "";
            if (ListAVariableItem == null || ListBVariableItem == null)
            {
                this.ErrorText = "未选择变量";
            }
            return base.CheckError(this.ErrorText);
        }

        #region 接口实现

        /// <summary>
        /// 获取代码生成的相关资源服务
        /// 资源服务可以分为
        /// 全局引用服务、资源定义服务、资源内变量集合
        /// 你可以通过继承 ICodeDefaultResourceService接口实现代码生成的相关资源服务
        /// 生成代码时需要用到，代码生成是必须要返回指定的对象
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Returns exactly one service, which builds the whole comparison snippet from the
            // exported model.
            List<ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();
            ICodeResourceService icodeResourceService = new ResourceService(DataModel);
            codeResourceServices.Add(icodeResourceService);
            return codeResourceServices;
        }

        /// <summary>
        /// 资源代码生成服务
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            VaribleCompareModel dataModel;
            /// <summary>
            /// Rebuilds a typed model from the generic element by property name. Each key must
            /// match the property name written by ExportProperties, or that value will not be read
            /// back.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new VaribleCompareModel();
                dataModel.InitialPositionValueA = DataModel.GetProperty<string>("InitialPositionValueA");
                dataModel.InitialPositionValueB = DataModel.GetProperty<string>("InitialPositionValueB");
                dataModel.SelVariableListAGuid = DataModel.GetProperty<string>("SelVariableListAGuid");
                dataModel.SelVariableListBGuid = DataModel.GetProperty<string>("SelVariableListBGuid");
                dataModel.MatchResultVariableGuid = DataModel.GetProperty<string>("MatchResultVariableGuid");
                dataModel.MatchListVariableGuid = DataModel.GetProperty<string>("MatchListVariableGuid");
                dataModel.NoMatchListVariableGuid = DataModel.GetProperty<string>("NoMatchListVariableGuid");
                dataModel.VariableContrastItems = DataModel.GetProperty<List<VariableContrastItem>>("VariableContrastItems");
                dataModel.VariableListAObjectDefineGuid = DataModel.GetProperty<string>("VariableListAObjectDefineGuid");
                dataModel.VariableListBObjectDefineGuid = DataModel.GetProperty<string>("VariableListBObjectDefineGuid");
                dataModel.SaveStructguid = DataModel.GetProperty<string>("SaveStructguid");
            }

            #region 给逻辑代码段使用
            /// <summary>
            /// Maps a member name to the identifier the code generator uses for it. That identifier
            /// comes from the member's zero-based position in MemberDefines, so the first matching
            /// name wins. An unknown name gives an empty string.
            /// </summary>
            public string GetRealMemberStrInObjectDefine(StructureInfoModel objectDefine, string memberStr)
            {
                string realStr = "";
                int index = 0;
                foreach (var item in objectDefine.MemberDefines)
                {
                    if (item.VariableName == memberStr)
                    {
                        realStr = CodeGenerator.Core.CodeGeneratorCoreHelper.GetObjectMemberName(index);
                        break;
                    }
                    index++;
                }
                return realStr;
            }

            /// <summary>
            /// Recursively flattens a structure into leaf entries pairing the editor name with the
            /// Python access path. FullName joins names with "_", as GetObjectAllMemberName does,
            /// and PyName joins generated identifiers with ".". Example: Pos at position 1 holding
            /// X at position 0 gives FullName Pos_X and a PyName of the identifier for 1, a dot,
            /// then the identifier for 0.
            /// </summary>
            public List<VariableGenCodeInfo> GetVariableGenCodeInfos(StructureInfoModel objectDefine, string fullName, string pyName, ICodeManagementService varManageService)
            {
                List< VariableGenCodeInfo > result=new List< VariableGenCodeInfo >();
                // A null structure yields an empty list, so an unresolved nested structure adds no
                // entries instead of stopping generation.
                if (objectDefine!=null)
                {
                    foreach (var item in objectDefine.MemberDefines)
                    {
                        if (item.VariableType == VariableType.Object)
                        {
                            var memberObjectDefine = varManageService.GetAllStructureInfoModels().Where(x => x.Guid == item.ObjectDefineGuid).FirstOrDefault();
                            string pyMemberName = GetRealMemberStrInObjectDefine(objectDefine, item.VariableName);
                            var memberResult = GetVariableGenCodeInfos(memberObjectDefine, fullName + item.VariableName + "_", pyName + pyMemberName + ".", varManageService);
                            result.AddRange(memberResult);
                        }
                        else
                        {
                            string pyMemberName = GetRealMemberStrInObjectDefine(objectDefine, item.VariableName);
                            result.Add(new VariableGenCodeInfo()
                            {
                                BaseName = item.VariableName,
                                FullName = fullName + item.VariableName,
                                PyName = pyName+ pyMemberName,
                            });
                        }
                    }
                }
                return result;
            }
            #endregion
            #region 接口实现
            /// <summary>
            /// No extra libraries are required; a new empty list is returned on each read.
            /// </summary>
            public List<LibResource> DependentLibs { get { return new List<LibResource>(); } }

            public List<VariableInfoModel> InternalVariables { get { return new List<VariableInfoModel>(); } }

            #region 逻辑代码段有使用
            /// <summary>
            /// The snippet needs no import lines.
            /// </summary>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return "";
            }

            /// <summary>
            /// 获取逻辑代码
            /// </summary>
            /// <returns></returns>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                #region 参数
                string s = CodeSnippetSpaceStringHelper.tabSig;
                // Editor variables are turned into Python names through their exported guids, so
                // all three results must be resolvable by the management service.
                string listAVarName = varManageService.GetVarName(dataModel.SelVariableListAGuid);
                string listBVarName = varManageService.GetVarName(dataModel.SelVariableListBGuid);
                string matchListVarName = varManageService.GetVarName(dataModel.MatchListVariableGuid);
                string noMatchListVarName = varManageService.GetVarName(dataModel.NoMatchListVariableGuid);
                string matchResultVarName = varManageService.GetVarName(dataModel.MatchResultVariableGuid);
                int listAInitialPosition = int.Parse(dataModel.InitialPositionValueA);
                int listBInitialPosition = int.Parse(dataModel.InitialPositionValueB);
                // The Python class for the result objects comes from the save structure guid
                // recorded at export time.
                string resultClassType = varManageService.GetObjectClassName(dataModel.SaveStructguid);
                var objectDefineA = varManageService.GetAllStructureInfoModels().Where(x => x.Guid == dataModel.VariableListAObjectDefineGuid).FirstOrDefault();
                var objectDefineB = varManageService.GetAllStructureInfoModels().Where(x => x.Guid == dataModel.VariableListBObjectDefineGuid).FirstOrDefault();
                // Both sides are flattened, so each pair's SiganlNameA and SiganlNameB can be
                // looked up by FullName.
                var listA_VarGenCodeInfos = GetVariableGenCodeInfos(objectDefineA, "", "", varManageService);
                var listB_VarGenCodeInfos = GetVariableGenCodeInfos(objectDefineB, "", "", varManageService);
                #endregion
                string matchContent = "";
                // Builds one boolean expression over all pairs. Pairs are joined with " and ", and
                // the last pair gets no trailing joiner. A pair whose names are not found on
                // either side contributes True, so it never causes a mismatch.
                foreach (var item in dataModel.VariableContrastItems)
                {
                    var varInfoA = listA_VarGenCodeInfos.Where(x => x.FullName == item.SiganlNameA).FirstOrDefault();
                    var varInfoB = listB_VarGenCodeInfos.Where(x => x.FullName == item.SiganlNameB).FirstOrDefault();
                    if (item == dataModel.VariableContrastItems.Last())
                    {
                        if(varInfoA!=null && varInfoB != null)
                        {
                            // The index text listAInitialPosition+i is emitted literally and is
                            // resolved in Python by the offsets assigned at the top of the
                            // snippet.
                            matchContent += string.Format("({0}[listAInitialPosition+i].{1}=={2}[listBInitialPosition+i].{3})", listAVarName, varInfoA.PyName, listBVarName, varInfoB.PyName);
                        }
                        else
                        {
                            matchContent += string.Format("True");
                        }                        
                    }
                    else
                    {
                        if (varInfoA != null && varInfoB != null)
                        {
                            matchContent += string.Format("({0}[listAInitialPosition+i].{1}=={2}[listBInitialPosition++i].{3}) and ", listAVarName, varInfoA.PyName, listBVarName, varInfoB.PyName);
                        }
                        else
                        {
                            matchContent += string.Format("True and ");
                        }
                    }
                }

                // The loop covers only the overlap past both offsets. Example: A has 5 elements
                // from offset 1 and B has 3 from offset 0, so min(4, 3) gives 3 rounds that
                // compare A[1..3] with B[0..2]. Each round stores both elements in a new result
                // object and appends it to the match or no-match list. The result is 1 when the
                // no-match list is empty and 0 otherwise.
                return $@"
listAInitialPosition={listAInitialPosition}
listBInitialPosition={listBInitialPosition}
listAVaildLen=len({listAVarName})-listAInitialPosition
listBVaildLen=len({listBVarName})-listBInitialPosition
vaildLen=min(listAVaildLen,listBVaildLen)

for i in range(vaildLen):
{s}newObject = {resultClassType}()
{s}newObject.s_0001={listAVarName}[listAInitialPosition+i]
{s}newObject.s_0002={listBVarName}[listBInitialPosition+i]
{s}if({matchContent}):
{s}{s}{matchListVarName}.append(newObject)
{s}else:
{s}{s}{noMatchListVarName}.append(newObject)
if(len({noMatchListVarName})==0):
{s}{matchResultVarName}=1
else:
{s}{matchResultVarName}=0

";
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
