/*
 * Backs a designer component that assigns a new value to a chosen variable and turns that choice
 * into generated code. The selected variable's type picks one of three editors. Plain types use a
 * single value string. Objects use a text of "this.member=value" lines, edited alongside member
 * rows. Arrays use a text of "this.append(...)", "this.pop(...)" and "this=[]" lines, edited
 * alongside operation rows. Parse methods rebuild rows from text when text editing ends, and build
 * methods rebuild text from rows when a row edit ends or a row is added or removed.
 * ExportProperties saves the target's Guid, type and the three value strings into a
 * ChangeVariableModel, and the nested ResourceService reads such a model back and rewrites "this"
 * into a "${name}" reference to produce block code.
 */
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    ///     改变变量的值组件类
    /// </summary>
    public class ChangeVariable : SelviRa.Toolkit.ViewMdoels.InvokableBase
    {
        #region 基础属性.
        /// <summary>
        /// 数组元素类型
        /// </summary>
        private string _ArrayItemType = "";

        /// <summary>
        /// 变量的显示值
        /// </summary>
        public string _DispalyContent = "";

        /// <summary>
        /// 外部显示属性值
        /// </summary>
        public string _OutSideDispalyContent = "";

        /// <summary>
        /// 模版的Uri
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/VariableComponetsStyles.xaml";

        /// <summary>
        /// 静态的模版资源
        /// </summary>
        private static ResourceDictionary templateDic;

        /// <summary>
        /// 数组、List的类型编辑区可见性
        /// </summary>
        private Visibility _arrayTypeEditorViewVisibility = Visibility.Collapsed;

        /// <summary>
        /// 对象类型编辑区可见性
        /// </summary>
        private Visibility _objectTypeEditorViewVisibility = Visibility.Collapsed;

        /// <summary>
        /// ListOperateStrValue
        /// </summary>
        private string _ListOperateStrValue = "";

        /// <summary>
        /// 变量输入的模式
        /// </summary>
        private VarInputMode _inputMode = VarInputMode.Manual;

        /// <summary>
        /// Takes its templates from the dictionary loaded by the static constructor, which the
        /// runtime runs before the first instance is built. The complex settings view reuses the
        /// settings template. A missing key or a non-template entry leaves the template null,
        /// because of the as cast.
        /// </summary>
        public ChangeVariable()
        {
            ViewTemplate = (templateDic)["ChangeVariableViewTemplate"] as ControlTemplate;
            SettingTemplate = (templateDic)["ChangeVariableSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = (templateDic)["ChangeVariableSettingTemplate"] as ControlTemplate;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
            ComponentStyle = ComponentViewStyle.Planar;
            IsDoubleClickOpen = true;
        }

        /// <summary>
        /// Loads the pack URI dictionary once for the type, so every instance shares the same
        /// template objects.
        /// </summary>
        static ChangeVariable()
        {
            templateDic = new ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        #endregion 基础属性.

        /// <summary>
        /// Element type name of the selected array variable, copied from it when an Array variable
        /// is set. GenArrayConfigValueViewModels matches candidate variables against it by type
        /// name, and new add rows carry it.
        /// </summary>
        public string ArrayItemType
        {
            get { return _ArrayItemType; }
            set
            {
                SetProperty(ref _ArrayItemType, value);
            }
        }

        #region 对象类型操作
        private DelegateCommand _newEnumMeanningItem;

        /// <summary>
        /// Created on first read and cached, so bindings always get the same command. It runs
        /// ExecuteNewEnumMeanningItem to add a member assignment row.
        /// </summary>
        public DelegateCommand NewEnumMeanningItem
        {
            get
            {
                return _newEnumMeanningItem ?? (_newEnumMeanningItem = new DelegateCommand(ExecuteNewEnumMeanningItem));
            }
        }

        private DelegateCommand<DataGrid> _deleteEnumMeanningItem;

        /// <summary>
        /// Declares a DataGrid parameter, but the handler removes the row held in
        /// SelectMemberConfigValueViewModel and does not read the grid.
        /// </summary>
        public DelegateCommand<DataGrid> DeleteEnumMeanningItem
        {
            get
            {
                return _deleteEnumMeanningItem ?? (_deleteEnumMeanningItem = new DelegateCommand<DataGrid>(ExecuteDeleteEnumMeanningItem));
            }
        }
        #endregion 对象类型操作

        #region 数组类型操作
        private DelegateCommand _newArrayEnumMeanningItem;

        /// <summary>
        /// Cached like the member commands. It adds an array operation row through
        /// ExecuteNewArrayEnumMeanningItem.
        /// </summary>
        public DelegateCommand NewArrayEnumMeanningItem
        {
            get
            {
                return _newArrayEnumMeanningItem ?? (_newArrayEnumMeanningItem = new DelegateCommand(ExecuteNewArrayEnumMeanningItem));
            }
        }

        private DelegateCommand<DataGrid> _deleteArrayEnumMeanningItem;

        /// <summary>
        /// As with the member delete command, the grid argument is passed through and not read. The
        /// selected array row is what gets removed.
        /// </summary>
        public DelegateCommand<DataGrid> DeleteArrayEnumMeanningItem
        {
            get
            {
                return _deleteArrayEnumMeanningItem ?? (_deleteArrayEnumMeanningItem = new DelegateCommand<DataGrid>(ExecuteDeleteArrayEnumMeanningItem));
            }
        }
        #endregion 数组类型操作

        #region 外观，设置，视图模型属性.
        /// <summary>
        /// Guid of the target variable. The InputVariableItem getter resolves it into a variable
        /// lazily, and ExportProperties falls back to it when no variable resolves.
        /// </summary>
        public string ChangeVariableGuid;

        private VariableInfoModel _InputVariableItem;
        /// <summary>
        /// Selected target variable. On first read the getter looks up ChangeVariableGuid among
        /// LogicDesign's variables and caches the match. It yields null if the Guid is null,
        /// LogicDesign is null or nothing matches, and then tries the lookup again on the next
        /// read.
        /// </summary>
        public VariableInfoModel InputVariableItem
        {
            get
            {
                if (_InputVariableItem == null)
                {
                    if (ChangeVariableGuid != null)
                    {
                        _InputVariableItem = LogicDesign?.GetVariables().Where(x => x.Guid == ChangeVariableGuid).FirstOrDefault();
                    }
                }
                return _InputVariableItem;
            }
            set
            {
                // Setting it rebuilds both display strings from the new variable's type and the
                // stored values, then switches the visible editor. For example, a variable named
                // count with CommonStringValue "5" gives DispalyContent "${count}=5". A plain type
                // copies that to OutSideDispalyContent; objects and arrays show their operation
                // text instead.
                SetProperty(ref _InputVariableItem, value);
                if (value != null)
                {
                    this.ChangeVariableType = value.VariableType.ToString();
                    string VarName = value.VariableName.ToString();
                    this.DispalyContent = "${" + VarName + "}=" + this.CommonStringValue;
                    if (this.ChangeVariableType == VariableType.Object.ToString())
                    {
                        this.OutSideDispalyContent = this.MemberOperateStrValues;
                    }
                    else if (this.ChangeVariableType == VariableType.Array.ToString())
                    {
                        this.OutSideDispalyContent = this.ArrayOperateStrValues;
                        // Reads the backing field, which by now holds value, to take the array's
                        // element type.
                        this.ArrayItemType= this._InputVariableItem.ArrayItemType.ToString();
                    }
                    else
                    {
                        this.OutSideDispalyContent = DispalyContent;
                    }
                }
                else
                {
                    // Clearing the variable clears the type and leaves only the value text, with
                    // no "${...}=" prefix. OutSideDispalyContent keeps its previous text.
                    this.ChangeVariableType = null;
                    this.DispalyContent = this.CommonStringValue;
                }
                // Raised again because SetProperty only notifies on a change, so bindings refresh
                // even when the text stayed the same.
                this.RaisePropertyChanged("ChangeVariableType");
                this.RaisePropertyChanged("DispalyContent");
                // Must follow the assignment of ChangeVariableType, since the editor is picked
                // from that string.
                this.ChangeEditorViewVisiblity(this.ChangeVariableType);
            }
        }

        /// <summary>
        /// Assignment text for the settings view, in the form "${name}=value". It is written by the
        /// InputVariableItem and CommonStringValue setters.
        /// </summary>
        public string DispalyContent
        {
            get
            {
                return _DispalyContent;
            }

            set
            {
                SetProperty(ref _DispalyContent, value);
            }
        }

        /// <summary>
        /// Text shown on the component itself: the assignment text for plain types, the member
        /// lines for objects and the operation lines for arrays.
        /// </summary>
        public string OutSideDispalyContent
        {
            get
            {
                return _OutSideDispalyContent;
            }

            set
            {
                SetProperty(ref _OutSideDispalyContent, value);
            }
        }

        /// <summary>
        /// 变量类型
        /// </summary>
        private string _changeVariableType;
        /// <summary>
        /// Target type held as the VariableType enum name and compared as a string everywhere,
        /// including in code generation. It is null when no variable is set.
        /// </summary>
        public string ChangeVariableType
        {
            get
            {
                return _changeVariableType;
            }

            set
            {
                SetProperty(ref _changeVariableType, value);
            }
        }
    
        /// <summary>
        /// 常用类型编辑区可见性
        /// </summary>
        private Visibility _commonTypeEditorViewVisibility;
        /// <summary>
        /// Its field starts at the enum default, which is Visible, while the array and object
        /// editors start Collapsed. The plain value editor therefore shows until a variable type
        /// picks another.
        /// </summary>
        public Visibility CommonTypeEditorViewVisibility
        {
            get { return _commonTypeEditorViewVisibility; }
            set { SetProperty(ref _commonTypeEditorViewVisibility, value); }
        }
        
        public Visibility ArrayTypeEditorViewVisibility
        {
            get { return _arrayTypeEditorViewVisibility; }
            set { SetProperty(ref _arrayTypeEditorViewVisibility, value); }
        }
        
        public Visibility ObjectTypeEditorViewVisibility
        {
            get { return _objectTypeEditorViewVisibility; }
            set { SetProperty(ref _objectTypeEditorViewVisibility, value); }
        }
        
        /// <summary>
        /// Assigns and notifies on every set, even when the value is unchanged.
        /// </summary>
        public string ListOperateStrValue
        {
            get { return _ListOperateStrValue;  }
            set
            {
                _ListOperateStrValue = value;
                this.RaisePropertyChanged("ListOperateStrValue");
            }
        }
        
        /// <summary>
        /// 常用类型 变量的输入模式
        /// </summary>
        public VarInputMode InputMode
        {
            get { return _inputMode; }
            set { SetProperty(ref _inputMode, value); }
        }

        private string _commonStringValue;
        /// <summary>
        /// Raw value text for plain types. Each set rebuilds DispalyContent: with a variable named
        /// flag and value true it becomes "${flag}=true", and with no variable it becomes "=true".
        /// OutSideDispalyContent follows only for types other than Object and Array, whose outer
        /// text comes from their operation lines.
        /// </summary>
        public string CommonStringValue
        {
            get { return _commonStringValue; }
            set
            {
                // Assigned directly rather than through SetProperty, so notification and display
                // rebuilding happen even when the text is unchanged.
                _commonStringValue = value;
                this.RaisePropertyChanged("CommonStringValue");
                // Reading InputVariableItem here may resolve it from ChangeVariableGuid on the
                // spot.
                if (this.InputVariableItem != null)
                {
                    string VarName = InputVariableItem.VariableName.ToString();
                    this.DispalyContent = "${" + VarName + "}=" + CommonStringValue;
                    if (this.InputVariableItem.VariableType != VariableType.Object && this.InputVariableItem.VariableType != VariableType.Array)
                    {
                        this.OutSideDispalyContent = this.DispalyContent;
                    }
                }
                else
                {
                    this.DispalyContent = "=" + CommonStringValue;
                }
                this.RaisePropertyChanged("DispalyContent");
            }
        }

        private string _memberOperateStrValues = "";
        
        /// <summary>
        /// Object member assignments, one "this.member=value" per line, separated by \r\n. This
        /// text is the saved form and the source the member rows are parsed from. Setting it
        /// updates the outer display only when the selected variable is an Object.
        /// </summary>
        public string MemberOperateStrValues
        {
            get { return _memberOperateStrValues; }
            set
            {
                _memberOperateStrValues = value;
                this.RaisePropertyChanged("MemberOperateStrValues");
                if (this.InputVariableItem != null)
                {
                    if (InputVariableItem.VariableType == VariableType.Object)
                    {
                        this.OutSideDispalyContent = this.MemberOperateStrValues;
                    }
                }
                this.RaisePropertyChanged("OutSideDispalyContent");
            }
        }

        private MemberConfigValueViewModel _SelectMemberConfigValueViewModel;
        /// <summary>
        /// Row selected in the member grid. When none is set, the getter hands out a fresh row that
        /// is not in MemberConfigValueViewModels, so deleting without a selection removes nothing.
        /// </summary>
        public MemberConfigValueViewModel SelectMemberConfigValueViewModel
        {
            get
            {
                if (_SelectMemberConfigValueViewModel == null)
                {
                    _SelectMemberConfigValueViewModel = new MemberConfigValueViewModel();
                }
                return _SelectMemberConfigValueViewModel;
            }
            set
            {
                if (value != _SelectMemberConfigValueViewModel)
                {
                    _SelectMemberConfigValueViewModel = value;
                    RaisePropertyChanged("SelectMemberConfigValueViewModel");
                }
            }
        }

        private ArrayConfigValueViewModel _SelectArrayConfigValueViewModel;
        /// <summary>
        /// Row selected in the array grid. The same placeholder rule applies: with no selection,
        /// the delete command removes nothing.
        /// </summary>
        public ArrayConfigValueViewModel SelectArrayConfigValueViewModel
        {
            get
            {
                if (_SelectArrayConfigValueViewModel == null)
                {
                    _SelectArrayConfigValueViewModel = new ArrayConfigValueViewModel();
                }
                return _SelectArrayConfigValueViewModel;
            }
            set
            {
                if (value != _SelectArrayConfigValueViewModel)
                {
                    _SelectArrayConfigValueViewModel = value;
                    RaisePropertyChanged("SelectArrayConfigValueViewModel");
                }
            }
        }

        private string _arrayOperateStrValues = "";
        /// <summary>
        /// Array operations, one per line, separated by \r\n, in the forms "this.append(${name})"
        /// or "this.append()", "this.pop(index)" and "this=[]". The parser and builder below read
        /// and write these forms.
        /// </summary>
        public string ArrayOperateStrValues
        {
            get { return _arrayOperateStrValues; }
            set
            {
                _arrayOperateStrValues = value;
                this.RaisePropertyChanged("ArrayOperateStrValues");
                if (this.InputVariableItem != null)
                {
                    if (InputVariableItem.VariableType == VariableType.Array)
                    {
                        this.OutSideDispalyContent = this.ArrayOperateStrValues;
                    }
                }
                this.RaisePropertyChanged("OutSideDispalyContent");
            }
        }

        /// <summary>
        /// These commands are marked to be skipped by cloning and by JSON serialization. Ending a
        /// row edit rebuilds text from rows; ending a text edit rebuilds rows from text.
        /// </summary>
        private DelegateCommand _RowEditEndingCommand;
        [CloneParameter(CloneMode.None)]
        [Newtonsoft.Json.JsonIgnore]
        public DelegateCommand RowEditEndingCommand
        {
            get
            {
                return _RowEditEndingCommand ?? (_RowEditEndingCommand = new DelegateCommand(Datagrid_RowEditEnding));
            }
        }

        private DelegateCommand _TextBoxCommand;
        [CloneParameter(CloneMode.None)]
        [Newtonsoft.Json.JsonIgnore]
        public DelegateCommand TextBoxCommand
        {
            get
            {
                return _TextBoxCommand ?? (_TextBoxCommand = new DelegateCommand(TextBoxEditEnding));
            }
        }

        private DelegateCommand _RowEditEnding_ArrayCommand;
        [CloneParameter(CloneMode.None)]
        [Newtonsoft.Json.JsonIgnore]
        public DelegateCommand RowEditEnding_ArrayCommand
        {
            get
            {
                return _RowEditEnding_ArrayCommand ?? (_RowEditEnding_ArrayCommand = new DelegateCommand(Datagrid_RowEditEnding_Array));
            }
        }

        private DelegateCommand _TextBox_ArrayCommand;
        [CloneParameter(CloneMode.None)]
        [Newtonsoft.Json.JsonIgnore]
        public DelegateCommand TextBox_ArrayCommand
        {
            get
            {
                return _TextBox_ArrayCommand ?? (_TextBox_ArrayCommand = new DelegateCommand(TextBoxEditEnding_Array));
            }
        }
        private void TextBoxEditEnding()
        {
            this.GenMemberConfigValueViewModels();
        }
        private void TextBoxEditEnding_Array()
        {
            this.GenArrayConfigValueViewModels();
        }
        /// <summary>
        /// Marks every key event it receives as handled, then reparses the member text into rows.
        /// </summary>
        public void TextBox_KeyDown_1(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            this.GenMemberConfigValueViewModels();
        }
        
        /// <summary>
        /// Same as the member handler, but reparses the array operation text.
        /// </summary>
        public void TextBox_KeyDown_Array(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            this.GenArrayConfigValueViewModels();
        }
        public void Datagrid_RowEditEnding()
        {
            this.GenMemberOperateStrValues();
        }

        public void Datagrid_RowEditEnding_Array()
        {
            this.GenArrayOperateStrValues();
        }
        /// <summary>
        /// Rebuilds the member rows from MemberOperateStrValues, split on \r\n only. A line counts
        /// when, with spaces removed, it contains "this.", and it is added only if it also has "=".
        /// For example, "this.age = 3" gives memberPath [this, age], MemberIndex at age's position
        /// in the structure's members, and StrValue "3".
        /// </summary>
        private void GenMemberConfigValueViewModels()
        {
            this.MemberConfigValueViewModels.Clear();
            string[] Lines = this.MemberOperateStrValues.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (string line in Lines)
            {
                if (line.Replace(" ", "").Contains("this."))
                {
                    // Finds the object's structure by the variable's ObjectDefineGuid through the
                    // shared editor instance. It is null when no variable is set or no structure
                    // matches.
                    StructureInfoModel objectDefine = (this.InputVariableItem != null)? EditorStudioViewModel.Instance.GetStructures().Where(x => x.Guid == this.InputVariableItem.ObjectDefineGuid).FirstOrDefault() : null;
                    MemberConfigValueViewModel memberConfigValueViewModel = new MemberConfigValueViewModel();
                    memberConfigValueViewModel.OperateTypes.Add("赋值");
                    if (InputVariableItem.VariableType == VariableType.Object)
                    {
                        if (objectDefine != null)
                        {
                            foreach (var member in objectDefine.MemberDefines)
                            {
                                memberConfigValueViewModel.Members.Add(member);
                            }
                        }
                        memberConfigValueViewModel.OperateType = "赋值";
                    }
                    if (line.Contains("="))
                    {
                        // The limit of 2 keeps any further "=" inside the value part.
                        string[] parts = line.Split('=', 2);
                        if (parts[0].Contains("."))
                        {
                            string[] memberPath = parts[0].Replace(" ", "").Split('.');
                            int index = 0;
                            // When no member name matches, index ends equal to the member count.
                            // GenMemberOperateStrValues then skips such a row as out of range.
                            foreach (var member in objectDefine?.MemberDefines ?? new List<VariableInfoModel>())
                            {
                                if (member.VariableName == memberPath[1])
                                {
                                    break;
                                }
                                index++;
                            }
                            memberConfigValueViewModel.MemberIndex = index;
                            memberConfigValueViewModel.StrValue = parts[1].Trim();
                        }
                        this.MemberConfigValueViewModels.Add(memberConfigValueViewModel);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the member text from the rows, writing "this.&lt;member&gt;=&lt;value&gt;" plus
        /// \r\n per row, so the text ends with a line break. Rows whose MemberIndex is not below
        /// their member count are dropped. Assigning the property also refreshes the outer display.
        /// </summary>
        private void GenMemberOperateStrValues()
        {
            string memberOperateStrValues = "";
            foreach (MemberConfigValueViewModel memberConfig in this.MemberConfigValueViewModels)
            {
                if (memberConfig.MemberIndex < memberConfig.Members.Count())
                {
                    memberOperateStrValues+= "this."+memberConfig.Members[memberConfig.MemberIndex].VariableName+"="+memberConfig.StrValue+"\r\n";
                }
            }
            this.MemberOperateStrValues = memberOperateStrValues;
        }

        /// <summary>
        /// Rebuilds the array rows from ArrayOperateStrValues, removing every space before
        /// splitting on \r\n. Each line containing "this" becomes a row with the three operation
        /// choices. The first match decides the operation: "[]" means clear, then "append" means
        /// add, then "pop" means delete. A line with none of these still gets a row, with no
        /// operation set.
        /// </summary>
        private void GenArrayConfigValueViewModels()
        {
            this.ArrayConfigValueViewModels.Clear();
            string[] Lines = this.ArrayOperateStrValues.Replace(" ", "").Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (string line in Lines)
            {
                if (line.Contains("this"))
                {
                    ArrayConfigValueViewModel arrayConfigValueViewModel = new ArrayConfigValueViewModel();
                    arrayConfigValueViewModel.OperateTypes.Add("增加");
                    arrayConfigValueViewModel.OperateTypes.Add("删除");
                    arrayConfigValueViewModel.OperateTypes.Add("清空");
                    if (line.Contains("[]"))
                    {
                            arrayConfigValueViewModel.OperateType = "清空";
                    }
                    else if (line.Contains("append"))
                    {
                        arrayConfigValueViewModel.OperateType = "增加";
                        if (line.Contains("${") && line.Contains("}"))
                        {
                            // Takes the text between the first "{" and the first "}", so
                            // "this.append(${item})" yields item. The variable is matched by that
                            // name and by a type name equal to ArrayItemType; it stays null if
                            // none matches or LogicDesign is null.
                            int indexS = line.IndexOf('{');
                            int indexE = line.IndexOf('}');
                            string variableName = line.Substring(indexS + 1, indexE - indexS - 1);
                            arrayConfigValueViewModel.SelectVariable = this.LogicDesign?.GetVariables().Where(x => x.VariableType.ToString() == this.ArrayItemType && x.VariableName == variableName).FirstOrDefault();
                           
                        }
                        arrayConfigValueViewModel.ArrayItemType = this.ArrayItemType;
                    }
                    else if (line.Contains("pop"))
                    {
                        arrayConfigValueViewModel.OperateType = "删除";
                        if (line.Contains("(") && line.Contains(")"))
                        {
                            // The index is the text between the first parentheses: "this.pop(2)"
                            // yields "2", and "this.pop()" yields an empty string.
                            int indexS = line.IndexOf('(');
                            int indexE = line.IndexOf(')');
                            string index = line.Substring(indexS + 1, indexE - indexS - 1);
                            arrayConfigValueViewModel.Index = index;
                        }

                    }
                    this.ArrayConfigValueViewModels.Add(arrayConfigValueViewModel);
                }
            }
        }
        /// <summary>
        /// Writes one line per row in the forms the parser reads. An add row without a chosen
        /// variable becomes "this.append()". A delete row writes its Index string unchanged. Rows
        /// with any other operation are left out.
        /// </summary>
        private void GenArrayOperateStrValues()
        {
            string arrayOperateStrValues = "";
            foreach (ArrayConfigValueViewModel arrayConfig in this.ArrayConfigValueViewModels)
            {
                if (arrayConfig.OperateType == "增加")
                {
                    if (arrayConfig.SelectVariable != null)
                    {
                        arrayOperateStrValues += "this.append(${" + arrayConfig.SelectVariable.VariableName + "})\r\n";
                    }
                    else
                    {
                        arrayOperateStrValues += "this.append()\r\n";
                    }
                }
                else if (arrayConfig.OperateType == "删除")
                {
                    arrayOperateStrValues += "this.pop(" + arrayConfig.Index + ")\r\n";
                }
                else if (arrayConfig.OperateType == "清空")
                {
                    arrayOperateStrValues += "this=[]\r\n";
                }
            }
            this.ArrayOperateStrValues = arrayOperateStrValues;
        }

        private ObservableCollection<MemberConfigValueViewModel> _MemberConfigValueViewModels;
        /// <summary>
        /// Member rows bound to the object grid, created on first read. The parse method clears and
        /// refills this same collection rather than replacing it.
        /// </summary>
        public ObservableCollection<MemberConfigValueViewModel> MemberConfigValueViewModels
        {
            get
            {
                if (_MemberConfigValueViewModels == null)
                {
                    _MemberConfigValueViewModels = new ObservableCollection<MemberConfigValueViewModel>();
                }
                return _MemberConfigValueViewModels;
            }
            set
            {
                if (value != _MemberConfigValueViewModels)
                {
                    _MemberConfigValueViewModels = value;
                    RaisePropertyChanged("MemberConfigValueViewModels");
                }
            }
        }

        private ObservableCollection<ArrayConfigValueViewModel> _ArrayConfigValueViewModels;
        /// <summary>
        /// Array operation rows bound to the array grid, created on first read and refilled in
        /// place by the array parser.
        /// </summary>
        public ObservableCollection<ArrayConfigValueViewModel> ArrayConfigValueViewModels
        {
            get
            {
                if (_ArrayConfigValueViewModels == null)
                {
                    _ArrayConfigValueViewModels = new ObservableCollection<ArrayConfigValueViewModel>();
                }
                return _ArrayConfigValueViewModels;
            }
            set
            {
                if (value != _ArrayConfigValueViewModels)
                {
                    _ArrayConfigValueViewModels = value;
                    RaisePropertyChanged("ArrayConfigValueViewModels");
                }
            }
        }

        /// <summary>
        /// Adds a row offering only the assign operation. For an Object variable with a known
        /// structure, the row lists its members and points at the first. The text is rebuilt at
        /// once; a row without members, as for other types, is left out of it.
        /// </summary>
        public void ExecuteNewEnumMeanningItem()
        {
            MemberConfigValueViewModel newMemberConfigValueViewModel = new MemberConfigValueViewModel();
            newMemberConfigValueViewModel.OperateTypes.Add("赋值");
            if (this.InputVariableItem.VariableType == VariableType.Object)
            {
                StructureInfoModel objectDefine = EditorStudioViewModel.Instance.GetStructures().Where(x => x.Guid == this.InputVariableItem.ObjectDefineGuid).FirstOrDefault();
                if (objectDefine != null)
                {
                    foreach (var member in objectDefine.MemberDefines)
                    {
                        newMemberConfigValueViewModel.Members.Add(member);
                    }
                    newMemberConfigValueViewModel.MemberIndex = 0;
                }
                newMemberConfigValueViewModel.OperateType = "赋值";
            }
            
            this.MemberConfigValueViewModels.Add(newMemberConfigValueViewModel);
            this.GenMemberOperateStrValues();
        }

        /// <summary>
        /// Removes the selected row and rebuilds the member text.
        /// </summary>
        public void ExecuteDeleteEnumMeanningItem(DataGrid dataGrid)
        {
            this.MemberConfigValueViewModels.Remove(this.SelectMemberConfigValueViewModel);
            this.GenMemberOperateStrValues();
        }

        /// <summary>
        /// For Array variables, the row starts as an add operation carrying the element type, so
        /// the rebuilt text gains "this.append()" until a variable is picked. For other types the
        /// row has no operation and the builder leaves it out.
        /// </summary>
        public void ExecuteNewArrayEnumMeanningItem()
        {
            ArrayConfigValueViewModel newArrayConfigValueViewModel = new ArrayConfigValueViewModel();
            newArrayConfigValueViewModel.OperateTypes.Add("增加");
            newArrayConfigValueViewModel.OperateTypes.Add("删除");
            newArrayConfigValueViewModel.OperateTypes.Add("清空");
            if (this.InputVariableItem.VariableType == VariableType.Array)
            {
                newArrayConfigValueViewModel.OperateType = "增加";
                newArrayConfigValueViewModel.ArrayItemType = this.ArrayItemType;
            }
            
            this.ArrayConfigValueViewModels.Add(newArrayConfigValueViewModel);
            this.GenArrayOperateStrValues();
        }

        /// <summary>
        /// Removes the selected array row and rebuilds the operation text.
        /// </summary>
        public void ExecuteDeleteArrayEnumMeanningItem(DataGrid dataGrid)
        {
            this.ArrayConfigValueViewModels.Remove(this.SelectArrayConfigValueViewModel);
            this.GenArrayOperateStrValues();
        }
        
        /// <summary>
        /// Trims the name and strips every "$", so " $x " gives "x".
        /// </summary>
        private string ExtractName(string name)
        {
            return name.Trim().Replace("$", "");
        }

        /// <summary>
        /// Fills a new ChangeVariableModel and ignores the dataModel argument; the base call copies
        /// the common properties first. The Guid comes from ChangeVariableGuid only when that field
        /// is not empty and no variable resolves. Otherwise it is the resolved variable's Guid,
        /// which is null if none resolves.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var model = new ChangeVariableModel();
            base.ExportProperties(model);
            if ((this.ChangeVariableGuid != "") && (this.InputVariableItem == null))
            {
                model.ChangeVariableGuid = this.ChangeVariableGuid;
            }
            else
            {
                model.ChangeVariableGuid = this.InputVariableItem?.Guid;
            }

            model.ChangeVariableType = this.ChangeVariableType;
            model.CommonStringValue = this.CommonStringValue;
            model.MemberOperateStrValues = this.MemberOperateStrValues;
            model.ArrayOperateStrValues = this.ArrayOperateStrValues;
            return model;
        }

        /// <summary>
        /// Resets ErrorText and sets the no-variable message only when there is neither a resolved
        /// variable nor a non-empty Guid. The base method receives this text, not the argument.
        /// </summary>
        public override string CheckError(string ErrorText = null)
        {
            this.ErrorText = "";
            if ((this.InputVariableItem == null)&& (string.IsNullOrEmpty(this.ChangeVariableGuid)))
            {
                this.ErrorText = "未选择变量";
            }
            return base.CheckError(this.ErrorText);
        }

        /// <summary>
        /// Adds the target's Guid to the base list of changed variables. It is skipped when no
        /// variable resolves or its Guid is empty.
        /// </summary>
        public override List<string> GetVariableChangeList(List<string> Keys = null)
        {
            var Vars = base.GetVariableChangeList(Keys);
            if (!string.IsNullOrEmpty(InputVariableItem?.Guid))
            {
                Vars.Add(InputVariableItem?.Guid);
            }
            return Vars;
        }

        /// <summary>
        /// This and the next overrides only delegate to the base behaviour.
        /// </summary>
        public override bool Search(string Keyword)
        {
            return base.Search(Keyword);
        }

        public override bool CheckLinkTarget(ILogicDesignItem item)
        {
            return base.CheckLinkTarget(item);
        }

        public override bool CheckPassiveLink(ILogicDesignItem item)
        {
            return base.CheckPassiveLink(item);
        }

        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }
        /// <summary>
        /// Shows exactly one editor by type name: "Array" shows the array editor, "Object" the
        /// object editor, and any other value, including null, the plain value editor.
        /// </summary>
        public void ChangeEditorViewVisiblity(string ChangeVariableType)
        {
            if (ChangeVariableType == VariableType.Array.ToString())
            {
                this.ArrayTypeEditorViewVisibility = Visibility.Visible;
                this.CommonTypeEditorViewVisibility = Visibility.Collapsed;
                this.ObjectTypeEditorViewVisibility = Visibility.Collapsed;
            }
            else if (ChangeVariableType == VariableType.Object.ToString() || ChangeVariableType == VariableType.Array.ToString())
            {
                this.ObjectTypeEditorViewVisibility = Visibility.Visible;
                this.CommonTypeEditorViewVisibility = Visibility.Collapsed;
                this.ArrayTypeEditorViewVisibility = Visibility.Collapsed;
            }
            else
            {
                this.ArrayTypeEditorViewVisibility = Visibility.Collapsed;
                this.CommonTypeEditorViewVisibility = Visibility.Visible;
                this.ObjectTypeEditorViewVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns one ResourceService built from the saved element model.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> services = new List<ICodeResourceService>();
            ResourceService service = new ResourceService(DataModel);
            services.Add(service);
            return services;
        }

        /// <summary>
        /// Produces code resources for one saved element from its ChangeVariableModel alone,
        /// independent of any view model instance.
        /// </summary>
        public class ResourceService : IPyCodeResourceService
        {
            public List<LibResource> DependentLibs { get; private set; }
            private ChangeVariableModel dataModel;
            public ResourceService(ElementModel elementModel)
            {
                dataModel = new ChangeVariableModel();
                // Copies each key of the element model onto the same-named property of a new model
                // through ObjHelper.SetProperty. The data written by ExportProperties is therefore
                // what drives generation.
                foreach (var Key in elementModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, Key, elementModel[Key]);
                }
            }

            /// <summary>
            /// 设置应用的Block区域代码
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service, the block carries only the Guid and name,
                // with no code.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }

                string LogicDesignSnippet = this.GetLogicCodeSnippet(varManageService);
                // The service indents the snippet one level before it goes into the block.
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, varManageService.Indent(LogicDesignSnippet, 1));
            }

            /// <summary>
            /// 获取导入代码片段.
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // Declares no imports and returns null.
                return null;
            }

            /// <summary>
            /// 获取逻辑代码.
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // Builds the statements by type. Plain types get the name from GetVarName, then
                // "=" and the stored value; for example, an Int with value 5 gives "<var name>=5".
                // BigInt and String values have every double quote removed, and null becomes
                // empty.
                string LogicCodeSnippet = "";
                string OperateStr = "";
                string ChangeVariableType = dataModel.ChangeVariableType;
                OperateStr += varManageService.GetVarName(dataModel.ChangeVariableGuid);
                string VarName = varManageService.GetAllVariableInfoModels().Where(x => x.Guid == dataModel.ChangeVariableGuid).FirstOrDefault()?.VariableName;
                if (ChangeVariableType == VariableType.Int.ToString() ||
                    ChangeVariableType == VariableType.Double.ToString() ||
                    ChangeVariableType == VariableType.Bool.ToString() ||
                    ChangeVariableType == VariableType.Float.ToString() ||
                    ChangeVariableType == VariableType.Long.ToString() ||
                    ChangeVariableType == VariableType.BigInt.ToString() ||
                    ChangeVariableType == VariableType.String.ToString() ||
                    ChangeVariableType == VariableType.None.ToString())
                {
                    string value = dataModel.CommonStringValue;
                    if (ChangeVariableType == VariableType.BigInt.ToString() ||
                    ChangeVariableType == VariableType.String.ToString())
                    {
                        value = value == null? "" : value;
                        value = value.Replace("\"", "");
                    }
                    OperateStr += "=" + value;
                    LogicCodeSnippet += OperateStr;
                }
                // Each line that starts with optional spaces or tabs and "this" keeps its
                // indentation, with everything up to its first "=" rewritten. With VarName p,
                // "this.age=3" becomes "${p.age}=3". This branch replaces the snippet rather than
                // appending to it.
                if (ChangeVariableType == VariableType.Object.ToString())
                {
                    string MemberOperateStrValues = Regex.Replace(dataModel.MemberOperateStrValues, @"^([ \t]*)this([^=\r\n]*)=", m => m.Groups[1].Value + "${" + VarName + m.Groups[2].Value + "}=", RegexOptions.Multiline);
                    LogicCodeSnippet = MemberOperateStrValues + "\r\n";
                }
                // Every "this" on each line becomes "${name}": with VarName items, "this.pop(0)"
                // gives "${items}.pop(0)" and "this=[]" gives "${items}=[]". Each line, including
                // the empty one after the final break, is followed by \r\n.
                if (ChangeVariableType == VariableType.Array.ToString())
                {
                    string[] Lines = dataModel.ArrayOperateStrValues.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    foreach (string Line in Lines)
                    {
                        LogicCodeSnippet += Line.Replace("this", "${" + VarName + "}") + "\r\n";
                    }
                   
                }
                return LogicCodeSnippet;
            }

            /// <summary>
            /// 内部变量集合
            /// </summary>
            public List<VariableInfoModel> InternalVariables
            {
                get
                {
                    // Reports no internal variables by returning null.
                    return null;
                }
            }
        }
        #endregion 外观，设置，视图模型属性.
    }
}
