/*
 * Implements the variable design component: a globally scoped, non-linking 80x85 item whose value,
 * type, element type, structure Guid and remark are edited through undo-aware setters.
 * Object-typed variables, and arrays of objects, keep no plain value; their data lives in
 * ObjectValues and is resolved against a structure definition found by ObjectDefineGuid. The
 * variable reaches the rest of the editor in several ways: GetVariables and GetComboBoxItemModel
 * describe it for pickers, ExportProperties produces the saved model, and ResourceService lists
 * the Python libraries its type requires. Selection, synchronisation, structure deletion and id
 * remapping update both this variable and the other editor items that reference its Guid.
 */
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Common.Controls;
using SelviRa.Common.Models;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Core.ModelExtension;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.TreeNode;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using GuiLabs.Undo;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.BasicComponents.ViewModels
{
    public class Variable : UniqueName
    {
        /// <summary>
        /// The style dictionary is loaded once in the static constructor and shared by every
        /// instance; the instance constructor only looks templates up in it by key.
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/VariableComponetsStyles.xaml";
        private static ResourceDictionary templateDic;

        static Variable()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        private VariableType _VariableType;
        private ArrayItemType _ArrayItemType;
        private ObservableCollection<StructureInfoModel> _objectValues = new ObservableCollection<StructureInfoModel>();
        private ExcelGridRowCollection _lstTableData;
        private string _ObjectDefineGuid;
        /// <summary>
        /// A new variable starts with the value "0", which matches the Int type set in the
        /// constructor.
        /// </summary>
        private string _VariableValue = "0";
        private string _imageFile;

        public Variable()
        {
            ViewTemplate = templateDic["VariableViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["VariableSettingTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["VariableComplexSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.Default;
            IsLink = false;
            IsResize = false;
            IsShowBorder = false;
            IsUnique = false;
            Width = 80;
            Height = 85;
            // This goes through the property setter, so it uses the undo-aware path instead of
            // writing the field directly.
            VariableType = VariableType.Int;
            Region = ComponentRegion.Global;
            // The default table has 5 rows of 8 string cells, wrapped in a collection that allows
            // mixed cell types.
            List<ExcelGridRow> rows = new List<ExcelGridRow>();
            for(int i = 0; i < 5; i++)
            {
                ExcelGridRow row = new ExcelGridRow(8, CellValueType.String);
                rows.Add(row);
            }
            LstTableData = new ExcelGridRowCollection(rows, CellValueType.Mixed);
        }

        /// <summary>
        /// 变量类型
        /// </summary>
        public VariableType VariableType
        {
            get
            {
                return _VariableType;
            }
            set
            {
                if(this.TrySetPropRedoUndo(nameof(VariableType), () => _VariableType = value, value, _VariableType))
                {
                    RaisePropertyChanged();
                    // Clearing the value here goes through the VariableValue setter, which for
                    // Object types empties the field directly without recording undo or raising
                    // notification.
                    if(_VariableType == VariableType.Object)
                    {
                        VariableValue = "";
                    }
                }
            }
        }

        /// <summary>
        /// 列表项的元素类型
        /// </summary>
        public ArrayItemType ArrayItemType
        {
            get
            {
                return _ArrayItemType;
            }
            set
            {
                if(this.TrySetPropRedoUndo(nameof(ArrayItemType), () => _ArrayItemType = value, value, _ArrayItemType))
                {
                    RaisePropertyChanged();
                    if(_ArrayItemType == ArrayItemType.Object)
                    {
                        VariableValue = "";
                    }
                }
            }
        }

        /// <summary>
        /// 表格数据
        /// </summary>
        public ExcelGridRowCollection LstTableData
        {
            get { return _lstTableData; }
            set { SetProperty(ref _lstTableData, value); }
        }

        /// <summary>
        /// 变量类型为结构时的结构类型GUID（为空则为组合结构）
        /// </summary>
        public string ObjectDefineGuid
        {
            get
            {
                // The stored Guid is kept, but it reads as null unless the variable type or the
                // array element type is Object, so callers that test ObjectDefineGuid for null
                // treat every non-structure variable as having no structure.
                if(!(VariableType == VariableType.Object || ArrayItemType == ArrayItemType.Object))
                {
                    return null;
                }
                return _ObjectDefineGuid;
            }
            set
            {
                if(this.TrySetPropRedoUndo(nameof(ObjectDefineGuid), () => _ObjectDefineGuid = value, value, _ObjectDefineGuid))
                {
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 结构组信息
        /// </summary>
        public ObservableCollection<StructureInfoModel> ObjectValues
        {
            get
            {
                return _objectValues;
            }
            set
            {
                SetProperty(ref _objectValues, value);
            }
        }

        /// <summary>
        /// 变量值
        /// </summary>
        public string VariableValue
        {
            get
            {
                return _VariableValue;
            }
            set
            {
                // For Object types, or arrays of objects, any incoming value is discarded: the
                // field is emptied without undo recording or notification, because the data lives
                // in ObjectValues.
                if(VariableType == VariableType.Object || ArrayItemType == ArrayItemType.Object)
                {
                    _VariableValue = "";
                    return;
                }
                if(this.TrySetPropRedoUndo(nameof(VariableValue), () => _VariableValue = value, value, _VariableValue))
                {
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// 图片文件
        /// </summary>
        public string ImageFile
        {
            get
            {
                return _imageFile;
            }
            set
            {
                SetProperty(ref _imageFile, value);
            }
        }

        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                if(this.TrySetPropRedoUndo(nameof(Remark), () => _remark = value, value, _remark))
                {
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Selecting or deselecting the variable sets IsRelevance on each editor item that lists
        /// this Guid in its variable change list or its relevance list.
        /// </summary>
        public override bool IsSelectedInDesign
        {
            get
            {
                return base.IsSelectedInDesign;
            }
            set
            {
                base.IsSelectedInDesign = value;
                // For each item, the break only leaves the first loop, so the relevance list is
                // still checked; the return only ends the lambda for that item, and the walk then
                // moves on to the next item.
                EditorStudioViewModel.Instance.TotalEditorItems.ForEach(item =>
                {
                    foreach(var changeId in item.GetVariableChangeList(null))
                    {
                        if(changeId.Equals(Guid))
                        {
                            item.IsRelevance = value;
                            break;
                        }
                    }
                    foreach(var relevanceId in item.GetRelevanceList(null))
                    {
                        if(relevanceId.Equals(Guid))
                        {
                            item.IsRelevance = value;
                            return;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The command is created the first time it is read and cached afterwards.
        /// </summary>
        DelegateCommand uploadImage;
        /// <summary>
        /// 上传图片命令
        /// </summary>
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand UploadImage => uploadImage ?? (uploadImage = new DelegateCommand(UploadImageFunc));
        /// <summary>
        /// 设置变量值
        /// </summary>
        private void UploadImageFunc()
        {
            // If the dialog is cancelled nothing changes; on confirmation, the value becomes the
            // bare file name and ImageFile becomes the file's Base64 content.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = ("请选择图片");
            openFileDialog.Filter = ("图片文件(*.jpg,*.gif,*.bmp,*.png)|*.jpg;*.gif;*.bmp;*.png");
            var dialogResult = openFileDialog.ShowDialog();
            if(dialogResult == true)
            {
                try
                {
                    VariableValue = Path.GetFileName(openFileDialog.FileName);
                    ImageFile = FileToBase64String(openFileDialog.FileName);
                    // A Pylibs folder is created next to the component's assembly if it is
                    // missing, then the picked file is copied into it under the same name,
                    // replacing any existing copy.
                    string pylibsPath = AssemblyHelper.GetAssemblyPath(AssemblyName) + $"//Pylibs";
                    if(!Directory.Exists(pylibsPath))
                    {
                        Directory.CreateDirectory(pylibsPath);
                    }
                    string targetFile = Path.GetFullPath(AssemblyHelper.GetAssemblyPath(AssemblyName) + $"/Pylibs/" + VariableValue);
                    File.Copy(openFileDialog.FileName, targetFile, true);
                    HandyControl.Controls.Growl.Success($"上传图片完成");
                }
                catch(Exception ex)
                {
                    HandyControl.Controls.Growl.Error($"上传图片失败：{ex.Message}");
                    return;
                }
            }
        }
        /// <summary>
        /// 文件转Base64字符串
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string FileToBase64String(string filePath)
        {
            // The stream is opened before the try, so a failure to open the file goes to the
            // caller; read failures inside the try return the empty string after writing to the
            // console.
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            string base64String = "";
            try
            {
                fs.Seek(0, SeekOrigin.Begin);
                // The buffer is sized to the whole file and filled with one Read call from the
                // start, then encoded; a 3-byte file gives a 4-character Base64 string.
                byte[] bytes = new byte[fs.Length];
                int count = Convert.ToInt32(fs.Length);//读取到buffer    
                fs.Read(bytes, 0, count);
                base64String = Convert.ToBase64String(bytes);
                return base64String;
            }
            catch(Exception  e)
            {
                Console.Write(e.Message);
                Console.ReadLine();
                return base64String;
            }
            finally
            {
                // The finally block closes the stream on both the success path and the error path.
                fs.Close();//关闭文件流对象
            }
        }

        /// <summary>
        /// The Description reads "结构数据" when ObjectDefineGuid is non-null, which only happens for
        /// object-typed variables that have a stored Guid; otherwise it shows Remark. Tag carries
        /// the structure Guid.
        /// </summary>
        public override ComboBoxItemTreeNode GetComboBoxItemModel()
        {
            ComboBoxItemTreeNode model = new ComboBoxItemTreeNode()
            {
                Id = Guid,
                Name = DisplayName,
                Type = VariableType.ToString(),
                Region = Region,
                Description = ObjectDefineGuid != null ? "结构数据" : Remark,
                IsInternal = false,
                DesignItemGuid = Guid,
                Tag = ObjectDefineGuid
            };
            return model;
        }

        /// <summary>
        /// 此变量提供的变量
        /// </summary>
        /// <param name="IsSelfBuilt">自建区</param>
        /// <param name="isBuiltIncomponent">内置区</param>
        /// <returns></returns>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var variables = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if(isBuiltIncomponent)
            {
                var variable = new VariableInfoModel()
                {
                    Guid = Guid,
                    VariableName = DisplayName,
                    VariableType = VariableType,
                    VariableValue = VariableValue,
                    ObjectValues = ObjectValues,
                    ObjectDefineGuid = ObjectDefineGuid,
                    ArrayItemType = ArrayItemType == ArrayItemType.Object ? VariableType.Object : VariableType.DynamicType,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.Definite,
                    FatherId = FatherId
                };
                // The array text is trimmed, full-width commas become ASCII commas, and all
                // whitespace is removed; for example " 1， 2 ,3\n" becomes "1,2,3".
                if(VariableType == VariableType.Array)
                {
                    if(!string.IsNullOrEmpty(variable.VariableValue?.ToString()))
                    {
                        string arrayValue = variable.VariableValue.ToString().Trim();
                        if(arrayValue.Contains('，'))
                        {
                            arrayValue = arrayValue.Replace('，', ',');
                        }
                        variable.VariableValue = Regex.Replace(arrayValue, @"\n|\s+|\r", "");
                    }
                }
                // Whitespace-only values are left as they are. Otherwise whitespace is stripped,
                // and a string of even length made only of hex digits is split into
                // comma-separated pairs, so "0A ff1b" becomes "0A,ff,1b". Any other text produces
                // an empty value and a warning box shown on the UI thread.
                if(VariableType == VariableType.Bytes)
                {
                    if(!string.IsNullOrWhiteSpace(variable.VariableValue?.ToString()))
                    {
                        var value = Regex.Replace(variable.VariableValue.ToString(), @"\n|\s+|\r", "");
                        if(((value.Length % 2 == 0)) && Regex.IsMatch(value, @"^[a-fA-F0-9]*$"))
                        {
                            var strValue = string.Empty;
                            for(int i = 0; i < value.Length; i = i + 2)
                            {
                                strValue = strValue + value.Substring(i, 2) + ",";
                            }
                            variable.VariableValue = strValue.Substring(0, strValue.Length - 1);
                        }
                        else
                        {
                            variable.VariableValue = string.Empty;
                            DispatcherHelper.UIInvoke(() =>
                            {
                                MessageBoxEx.Show("Bytes类型变量" + variable.VariableName + "的初始值设置不合法！", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.None);
                            });
                        }
                    }
                }
                // Table variables expose their grid as JSON, and image variables expose the Base64
                // content from ImageFile instead of the stored file name.
                if(VariableType == VariableType.Table)
                {
                    variable.VariableValue = JsonHelper.SerializeObject(LstTableData);
                }
                if(VariableType == VariableType.Image)
                {
                    variable.VariableValue = ImageFile;
                }
                variables.Add(variable);
            }
            return variables;
        }

        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            // Renaming triggers a refresh only after the component has loaded, so values set
            // during construction or deserialization do not start one.
            set
            {
                base.DisplayName = value;
                if(IsLoaded)
                {
                    RefreshNotification();
                }
            }
        }

        /// <summary>
        /// After the base refresh, a Default refresh concerning the changed structure re-syncs the
        /// object data. A single Object uses only the first ObjectValues entry; an array of objects
        /// refreshes every entry. If the structure cannot be found by ObjectDefineGuid among all
        /// structures, an error is logged and nothing is refreshed.
        /// </summary>
        public override void RefreshNotification(EditorItemBase designItem, RefreshTypes refreshType = RefreshTypes.Default)
        {
            base.RefreshNotification(designItem, refreshType);
            if(refreshType == RefreshTypes.Default && NeedRefreshVariable(designItem.Guid))
            {
                if(VariableType == VariableType.Object && ObjectValues.Count > 0)
                {
                    var structure = EditorStudioViewModel.Instance.GetStructures(true, true).FirstOrDefault(o => o.Guid == ObjectDefineGuid);
                    if(structure == null)
                    {
                        LogHelper.Error($"刷新变量信息：未找到变量 {this.Name} 的结构信息！");
                        return;
                    }
                    var value = ObjectValues.FirstOrDefault();
                    EditorStudioViewModel.Instance.RefreshObjectVariable(value, structure);
                }
                if(VariableType == VariableType.Array && ArrayItemType == ArrayItemType.Object)
                {
                    var structure = EditorStudioViewModel.Instance.GetStructures(true, true).FirstOrDefault(o => o.Guid == ObjectDefineGuid);
                    if(structure == null)
                    {
                        LogHelper.Error($"刷新变量信息：未找到变量 {this.Name} 的结构信息！");
                        return;
                    }
                    foreach(var item in ObjectValues)
                    {
                        EditorStudioViewModel.Instance.RefreshObjectVariable(item, structure);
                    }
                }
            }
        }

        /// <summary>
        /// Only Object variables and arrays of objects can need a refresh; the decision comes from
        /// the editor, which is passed the first ObjectValues entry (null when the list is empty)
        /// and the changed item's Guid.
        /// </summary>
        private bool NeedRefreshVariable(string structGuid)
        {
            return (VariableType == VariableType.Object || (VariableType == VariableType.Array && ArrayItemType == ArrayItemType.Object)) && EditorStudioViewModel.Instance.NeedRefreshVariable(ObjectValues.FirstOrDefault(), structGuid);
        }

        /// <summary>
        /// A new VariableModel is always built, so the dataModel argument is not used; the base
        /// fills the common fields first. Table values are exported as grid JSON, and Image values
        /// keep the file name rather than the Base64 content, unlike GetVariables.
        /// </summary>
        public override Model.ExportModel.ElementModel ExportProperties(Model.ExportModel.ElementModel dataModel = null)
        {
            Models.ExportModel.VariableModel model = new Models.ExportModel.VariableModel();
            base.ExportProperties(model);
            model.ObjectDefineGuid = ObjectDefineGuid;
            model.VariableType = VariableType;
            model.ArrayItemType = ArrayItemType == ArrayItemType.Object ? VariableType.Object : VariableType.DynamicType;
            model.VariableValue = VariableValue;
            if(VariableType == VariableType.Table)
            {
                model.VariableValue = JsonHelper.SerializeObject(LstTableData);
            }
            model.Region = this.Region;
            model.PythonCode = "";
            return model;
        }

        public override bool SynchronousData(Model.InnerModel.SynchronousModel DataModel)
        {
            // Before a synchronised value overwrites VariableValue, the current value is passed to
            // AddItemDefaultValue. The base handler runs for every key.
            if(Guid == DataModel.Guid && DataModel.Key == "VariableValue")
            {
                AddItemDefaultValue(DataModel, VariableValue);
                VariableValue = DataModel.Value;
            }
            return base.SynchronousData(DataModel);
        }
        /// <summary>
        /// Each Environment canvas item receives every entry stored in OldSynchronousModel again
        /// through SynchronousData, and this replay finishes before the base clear is called.
        /// </summary>
        public override void ClearSynchronousModel()
        {
            EditorStudioViewModel.Instance.TotalEditorItems.ForEach(item =>
            {
                if(item.CanvasType == CanvasTypeEnum.Environment)
                {
                    foreach(var key in OldSynchronousModel.Keys)
                    {
                        item.SynchronousData(OldSynchronousModel[key]);
                    }
                }
            });
            base.ClearSynchronousModel();
        }


        public override bool DeleteItemCheckTarget(ILogicDesignItem deleteItem)
        {
            // Only a deleted structure definition whose Guid matches this variable's structure
            // clears the link. The clear goes through ActionManager with the old value, and
            // non-object variables never match because their ObjectDefineGuid reads as null.
            if(deleteItem.Type.Equals(ComponentType.StructureDefinition.ToString()) && !string.IsNullOrEmpty(ObjectDefineGuid))
            {
                if(ObjectDefineGuid == deleteItem.Guid)
                {
                    ActionManager.Instance.SetProperty(this, "ObjectDefineGuid", null, ObjectDefineGuid);
                }
            }
            return base.DeleteItemCheckTarget(deleteItem);
        }




        /// <summary>
        /// After the base remapping, the structure Guid is replaced by its mapped value if the map
        /// has it as a key; the loop stops at the first match.
        /// </summary>
        public override void ReplaceRelativeIds(Dictionary<string, string> map)
        {
            base.ReplaceRelativeIds(map);
            foreach(var pair in map)
            {
                if(pair.Key == ObjectDefineGuid)
                {
                    ObjectDefineGuid = pair.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// These names are answered from this class through the property getters, so
        /// ObjectDefineGuid still reads as null for non-object types; any other name goes to the
        /// base.
        /// </summary>
        public override object GetAttribute(string AttributeName)
        {
            switch(AttributeName)
            {
                case "ArrayItemType":
                    return ArrayItemType;
                case "VariableType":
                    return VariableType;
                case "VariableValue":
                    return VariableValue;
                case "ObjectDefineGuid":
                    return ObjectDefineGuid;
                case "ObjectValues":
                    return ObjectValues;
                default:
                    return base.GetAttribute(AttributeName);
            }
        }
        /// <summary>
        /// For a direct edit, base.IsRedoUndo is false while the typed property is assigned and
        /// true again afterwards. Undo and redo calls skip this block, and every call then reaches
        /// base.SetAttribute.
        /// </summary>
        public override void SetAttribute(string AttributeName, object AttributeValue, bool IsRedoUndo = false)
        {
            if(!IsRedoUndo)
            {
                base.IsRedoUndo = false;
                switch(AttributeName)
                {
                    case "DisplayName":
                        this.DisplayName = AttributeValue == null ? null : AttributeValue.ToString();
                        break;
                    case "VariableValue":
                        this.VariableValue = AttributeValue == null ? null : AttributeValue.ToString();
                        break;
                    case "VariableType":
                        // The type is parsed from the value's text by enum member name, for
                        // example "Array".
                        this.VariableType = (VariableType)Enum.Parse(typeof(VariableType), AttributeValue == null ? null : AttributeValue.ToString());
                        break;
                    case "Remark":
                        this.Remark = AttributeValue == null ? null : AttributeValue.ToString();
                        break;
                }
                base.IsRedoUndo = true;
            }
            base.SetAttribute(AttributeName, AttributeValue, IsRedoUndo);
        }

        /// <summary>
        /// 组件提供的代码资源服务
        /// </summary>
        /// <param name="DataModel">json中的数据模型</param>
        /// <returns>组件提供的代码资源服务</returns>
        public override List<ICodeResourceService> GetCodeResourceServices(Model.ExportModel.ElementModel DataModel)
        {
            // One ResourceService is built from the exported data for each request.
            return new List<ICodeResourceService>() { new ResourceService(DataModel) };
        }

        /// <summary>
        /// Describes the Python imports a variable needs: the exported dictionary is copied key by
        /// key into a VariableModel and mapped onto its properties, and only File, Image and
        /// DateTime types add a library ("os", "PIL.Image" and "datetime"). Every other type ends
        /// with empty DependentLibs.
        /// </summary>
        public class ResourceService : IPyCodeResourceService, IGetLibResourceModel
        {
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            public ResourceService(ElementModel DataModel)
            {
                Models.ExportModel.VariableModel variableModel = new Models.ExportModel.VariableModel();
                foreach(var key in DataModel.Keys)
                {
                    (variableModel as IDictionary<string, dynamic>).SetProperty(key, DataModel[key]);
                }
                (variableModel as IDictionary<string, dynamic>).AutoDicToProp();
                // VariableType is read again as a typed value from the data model, so the check
                // below uses the enum rather than the mapped dictionary value.
                variableModel.VariableType = DataModel.GetProperty<VariableType>("VariableType");
                if(variableModel.VariableType == VariableType.File)
                {
                    var lib = new LibResourceModel(LibTypeEnum.ThirdLib, "os");
                    LibResourceModels.Add(lib);
                }
                else if(variableModel.VariableType == VariableType.Image)
                {
                    var lib = new LibResourceModel(LibTypeEnum.ThirdLib, "PIL.Image");
                    LibResourceModels.Add(lib);
                }
                else if(variableModel.VariableType == VariableType.DateTime)
                {
                    var lib = new LibResourceModel(LibTypeEnum.ThirdLib, "datetime");
                    LibResourceModels.Add(lib);
                }
                // Each library entry is wrapped as a PythonLibResource, so DependentLibs has one
                // entry per LibResourceModel.
                DependentLibs = LibResourceModels.Select(lib => new PythonLibResource(lib)).ToList<LibResource>();
            }

            /// <summary>
            /// 组件依赖的第三方库和内置函数库信息
            /// </summary>
            public List<LibResource> DependentLibs { get; private set; }

            /// <summary>
            /// 变量提供者的内部变量
            /// </summary>
            public List<VariableInfoModel> InternalVariables { get; private set; }

            /// <summary>
            /// 获取要导入的导入项
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }
        }
    }
}
