/*
 * Provides a behavior-style editor component for entering five target values as text (longitude,
 * latitude, altitude, heading and speed), each with its own input-mode switch. It registers an
 * internal structure type with six members and one object variable of that type. The variable's
 * name is fixed once, checked against a snapshot of the editor's existing variable names.
 * CheckError flags blank values, and ExportProperties copies the values and the variable's Guid
 * into a SetAAAttackCommandModel. The nested ResourceService turns that exported model into Python
 * lines that assign fields s_0001 to s_0006 on the variable. GetVariables must have run before
 * export for TargetGuid to carry the generated variable's Guid.
 */
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Interfaces;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.SelveZa.Models.ExportModel;

namespace SelviRa.SelveZa.ViewModels
{
    class SetAAAttackCommand : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.SelveZa;component/Resource/Styles/SelveZaStyles.xaml";
        private static ResourceDictionary templateDic;
        /// <summary>
        /// The static constructor runs once per type, so all instances share one loaded style
        /// dictionary.
        /// </summary>
        static SetAAAttackCommand()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
            //加载组件库的字典
        }

        /// <summary>
        /// Excluded from Newtonsoft serialization, so the name snapshot is rebuilt by the
        /// constructor rather than restored. HistoryVarName below has no such attribute.
        /// </summary>
        [JsonIgnore]
        public List<string> varNames = new List<string>();

        //第一次修改变量名后，把变量名字保存到此处。
        public string HistoryVarName = "";

         public SetAAAttackCommand() : base()
        {
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["SetAAAttackCommandSettingTemplate"] as ControlTemplate;
            ComponentStyle = ComponentViewStyle.Behavior;
            IsResize = false;

            // The snapshot is taken at construction, so variables created later are not seen by
            // GetVarNewName unless GetVariablesName is called again.
            GetVariablesName();
        }
        /// <summary>
        /// 获取变量名称集
        /// </summary>
        public void GetVariablesName() 
        {
            // Clearing first keeps repeated calls from piling up duplicate names.
            varNames.Clear();
            foreach (var item in EditorStudioViewModel.Instance.GetVariables(true))
            {
                varNames.Add(item.VariableName);
            }
        }

        private string _Target = "";
        public string Target 
        {
            get { return _Target; }
            set { SetProperty(ref _Target, value); }
        }

        #region 攻击目标数据
        private string _TargetLon = "";
        public string TargetLon
        {
            get { return _TargetLon; }
            set { SetProperty(ref _TargetLon, value); }
        }

        private string _TargetLat = "";
        public string TargetLat
        {
            get { return _TargetLat; }
            set { SetProperty(ref _TargetLat , value); }
        }

        private string _TargetAlt = "";
        public string TargetAlt
        {
            get { return _TargetAlt; }
            set { SetProperty(ref _TargetAlt, value); }
        }

        private string _TargetHeading = "";
        public string TargetHeading
        {
            get { return _TargetHeading; }
            set { SetProperty(ref _TargetHeading, value); }
        }

        private string _TargetSpeed = "";
        public string TargetSpeed
        {
            get { return _TargetSpeed; }
            set { SetProperty(ref _TargetSpeed, value); }
        }
        #endregion

        #region 输入方式
        /// <summary>
        /// Five independent input modes, all starting at Manual. Each is raised to bindings through
        /// SetProperty.
        /// </summary>
        private VarInputMode _inputMode = VarInputMode.Manual;
        public VarInputMode InputMode 
        {
            get { return _inputMode; }
            set {SetProperty(ref _inputMode, value); }
        }

        private VarInputMode _inputMode1 = VarInputMode.Manual;
        public VarInputMode InputMode1
        {
            get { return _inputMode1; }
            set { SetProperty(ref _inputMode1, value); }
        }

        private VarInputMode _inputMode2 = VarInputMode.Manual;
        public VarInputMode InputMode2
        {
            get { return _inputMode2; }
            set { SetProperty(ref _inputMode2, value); }
        }

        private VarInputMode _inputMode3 = VarInputMode.Manual;
        public VarInputMode InputMode3
        {
            get { return _inputMode3; }
            set { SetProperty(ref _inputMode3, value); }
        }

        private VarInputMode _inputMode4 = VarInputMode.Manual;
        public VarInputMode InputMode4
        {
            get { return _inputMode4; }
            set { SetProperty(ref _inputMode4, value); }
        }

        private bool _IsNowReturn = true;
        public bool IsNowReturn 
        {
            get { return _IsNowReturn; }
            set 
            {
                if (value != _IsNowReturn)
                {
                    SetProperty(ref _IsNowReturn, value);
                    RaisePropertyChanged("IsNowReturn");
                }
            }
        }
        #endregion
        //攻击目标数据结构
        VariableInfoModel TargetVariable = new VariableInfoModel();

        /// <summary>
        /// 根据变量集合生成变量名称
        /// </summary>
        /// <param name="name">需要修改的名字</param>
        /// <returns>修改后的名字</returns>
        public string GetVarNewName(string name)
        {
            // Only the first call computes a name. Once HistoryVarName is set, later calls return
            // it unchanged whatever name is passed.
            if (string.IsNullOrEmpty(HistoryVarName))
            {
                int num = 0;
                if (varNames.Contains(name) == false)
                {
                    // A null name that is not in the snapshot is stored as an empty string.
                    name = name ?? "";
                }
                else
                {
                    string oldName = name;
                    // Suffixes count up from 1 until the name is free. For example, with "X" and
                    // "X_1" taken, "X" tries "X_1" and then settles on "X_2".
                    while (varNames.Contains(name))//如果变量名重复，编号+1
                    {
                        num++;
                        name = string.Format("{0}_{1}", oldName, num);
                    }
                }
                HistoryVarName = name;
            }
            return HistoryVarName;
        }

        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            // The structures are fetched before the isBuiltIncomponent check, so they are built
            // even when no variable is added.
            var structureInfoModels = GetStructures(false);
            var varList = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                ObservableCollection<StructureInfoModel> objectValues = new ObservableCollection<StructureInfoModel>();
                // The variable's object definition uses the first structure in the list. That is
                // this component's own structure only when base.GetStructures returned none,
                // because the own structure is appended last.
                objectValues.Add(structureInfoModels[0]);
                varList.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(1),
                    VariableName = GetVarNewName("攻击目标数据"),
                    VariableValue = "",
                    VariableType = VariableType.Object,
                    ObjectDefineGuid = structureInfoModels[0].Guid,
                    ObjectValues = objectValues,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                    Description = this.DisplayName
                });
                // TargetVariable takes the first entry of the list. That is the variable just
                // added only when base.GetVariables returned no entries.
                TargetVariable = varList[0];
            }
            
            return varList;
        }

        /// <summary>
        /// With isBuiltIncomponent true, one structure is appended after the base ones. It has six
        /// members in a fixed order: a String name followed by Double longitude, latitude,
        /// altitude, speed and heading.
        /// </summary>
        public override List<StructureInfoModel> GetStructures(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            var structureInfoModels = base.GetStructures(IsSelfBuilt, isBuiltIncomponent);
            if (isBuiltIncomponent)
            {
                StructureInfoModel structureInfoModel = new StructureInfoModel();
                // The structure Guid comes from NewInterneStructureGuid(1), but each member gets
                // IdHelper.NewGuid(). Member Guids therefore differ on every call.
                structureInfoModel.Guid = NewInterneStructureGuid(1);
                structureInfoModel.StructureName = "攻击目标数据结构";
                structureInfoModel.Region = this.Region;
                structureInfoModel.VariableSource = VariableSourceEnum.InnerVariable;
                structureInfoModel.FatherId = this.FatherId;
                structureInfoModel.Description = this.DisplayName;
                structureInfoModel.MemberDefines = new List<VariableInfoModel>();
                structureInfoModel.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "数据名称",
                    VariableType = VariableType.String,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                });
                structureInfoModel.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "目标经度",
                    VariableType = VariableType.Double,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                });
                structureInfoModel.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "目标纬度",
                    VariableType = VariableType.Double,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                });
                structureInfoModel.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "目标高度",
                    VariableType = VariableType.Double,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                });
                structureInfoModel.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "目标速度",
                    VariableType = VariableType.Double,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                });
                structureInfoModel.MemberDefines.Add(new VariableInfoModel()
                {
                    Guid = IdHelper.NewGuid(),
                    VariableName = "目标航向",
                    VariableType = VariableType.Double,
                    Region = this.Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = this.FatherId,
                });
                structureInfoModels.Add(structureInfoModel);
            }
            
            return structureInfoModels;
        }

        public override string CheckError(string ErrorText = null)
        {
            // The ErrorText parameter is ignored. The property is reset first so a message from an
            // earlier check does not linger once all fields are filled.
            this.ErrorText = "";
            // A value counts as missing only when it is null or empty, so whitespace or
            // non-numeric text passes this check.
            if (string.IsNullOrEmpty(TargetLon) || string.IsNullOrEmpty(TargetLat) || string.IsNullOrEmpty(TargetAlt) || string.IsNullOrEmpty(TargetSpeed) || string.IsNullOrEmpty(TargetHeading))
            {
                this.ErrorText = "设置攻击指令组件存在未填数据";
            }
            // The local message, or an empty string, is handed to the base check, which produces
            // the returned text.
            return base.CheckError(this.ErrorText);
        }
        #region 导出数据和构件数据
        /// <summary>
        /// The dataModel argument is not used. A new SetAAAttackCommandModel is always built and
        /// returned.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel=null)
        {
            var elementModel = new SetAAAttackCommandModel();
            // The base fills the shared element fields first, and the target-specific fields are
            // then set on the same object.
            base.ExportProperties(elementModel);
            // TargetGuid is null when TargetVariable is null. Otherwise it is the Guid of
            // whichever variable GetVariables last stored.
            elementModel.TargetGuid = TargetVariable?.Guid;
            elementModel.TargetLon = TargetLon;
            elementModel.TargetLat = TargetLat;
            elementModel.TargetAlt = TargetAlt;
            elementModel.TargetHeading = TargetHeading;
            elementModel.TargetSpeed = TargetSpeed;
            return elementModel;
        }

        #endregion
        /// <summary>
        /// Each call returns a new one-element list around a ResourceService built from the
        /// exported element model.
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();
            ResourceService codeGeneratorService = new ResourceService(DataModel);
            codeResourceServices.Add(codeGeneratorService);
            return codeResourceServices;
        }
        #region 子类
        public class ResourceService : IPyCodeResourceService
        {
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();

            //静态库
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
            private SetAAAttackCommandModel dataModel;

            public ResourceService(ElementModel DataModel)
            {
                dataModel = new SetAAAttackCommandModel();
                // Keys are copied by name from the element model, so the service works from the
                // exported values and not from the live component.
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
                // Each instance declares the third-party library "time" with import type Import,
                // recorded as a model and as a PythonLibResource.
                LibResourceModel libResourceModel = new LibResourceModel(LibTypeEnum.ThirdLib, "time", ImportTypeEnum.Import);
                LibResourceModels.Add(libResourceModel);
                DependentLibs.Add(new PythonLibResource(libResourceModel));

            }


            /// <summary>
            /// A new empty list is returned on each read, so additions to it are not kept.
            /// </summary>
            public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();

            

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a management service there is no way to resolve the variable name, so
                // the block is returned with null code.
                if (varManageService == null)
                {
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                }
                //根据组件生成必要的代码依赖资源
                string code = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                // The logic snippet is indented one level before it is placed in the block.
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, code);
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                //获取变量名称
                string target = "";
                // The target variable's name is resolved from TargetGuid by the management
                // service. The returned snippet then assigns a fixed quoted string to s_0001, and
                // the raw text of longitude, latitude, altitude, speed and heading to s_0002
                // through s_0006, each on its own CRLF-terminated line. For example, with name "t"
                // and TargetLon "120.5", the second line reads "t.s_0002=120.5".
                target += varManageService.GetVarName(dataModel.TargetGuid);
                //返回控制指令
                return "\r\n" + target + ".s_0001= 'gongji'\r\n" + target + ".s_0002=" + dataModel.TargetLon + "\r\n" + target + ".s_0003=" + dataModel.TargetLat + "\r\n" +
                    target + ".s_0004=" + dataModel.TargetAlt + "\r\n" + target + ".s_0005=" + dataModel.TargetSpeed + "\r\n" + target + ".s_0006=" + dataModel.TargetHeading + "\r\n";
            }
        }
        #endregion
    }
}
