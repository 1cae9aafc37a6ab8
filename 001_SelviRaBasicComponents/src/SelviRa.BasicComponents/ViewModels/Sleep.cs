/*
 * Defines a pause component whose delay, in milliseconds, is kept as text and turned into a Python
 * time.sleep call during code generation. The view model holds SleepTime and InputMode, checks in
 * CheckError that SleepTime is not empty, and exports SleepTime into a SleepModel.
 * GetCodeResourceServices wraps an exported model in a ResourceService. That service registers the
 * time module as a dependency, builds the call from the exported SleepTime and, when it is given a
 * code management service, indents the call one level into its block.
 */
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 暂停
    /// </summary>
    public class Sleep : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/BasicComponentsStyles.xaml";
        private static System.Windows.ResourceDictionary templateDic;
        static Sleep()
        {
            templateDic = new System.Windows.ResourceDictionary { Source = new Uri(TemplateUri) };
        }
        private SelviRa.Model.Enums.VarInputMode _inputMode = VarInputMode.Manual;
        public SelviRa.Model.Enums.VarInputMode InputMode
        {
            get
            {
                return _inputMode;
            }

            set
            {
                // Prism's SetProperty stores the value and raises PropertyChanged only when the
                // new value differs from the current one.
                this.SetProperty(ref _inputMode, value);
            }
        }

        /// <summary>
        /// Kept as text and pasted verbatim into the generated call; the default "1000" becomes a
        /// one-second pause.
        /// </summary>
        private string _SleepTime = "1000";
        public string SleepTime
        {
            get
            {
                return _SleepTime;
            }

            set
            {
                this.SetProperty(ref _SleepTime, value);
            }
        }

        public Sleep()
        {
            ViewTemplate = templateDic["SleepSettingTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["SleepSettingTemplate"] as ControlTemplate;
            ComponentStyle = Core.Helpers.ComponentViewStyle.Style4;
            IsLink = true;
            IsResize = false;
            IsShowBorder = true;
            IsUnique = false;
        }

        public override string CheckError(string ErrorText = null)
        {
            // 在这里编写错误检查的逻辑,
            // 在这个子类中需要定义一个实例属性ErrorText, 需要注意线程安全
            this.ErrorText = "";
            // Only a null or empty value is rejected here; any other text passes this check.
            if (string.IsNullOrEmpty(SleepTime))
            {
                this.ErrorText = "暂停时间不能为空";
            }

            // 在这个调用基类的检查方法, 这个方法会检查引脚的连接情况
            // 并更新当前控件的状态数据
            return base.CheckError(this.ErrorText);
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var exportData = new SleepModel();
            base.ExportProperties(exportData);

            // Only SleepTime is written beyond the base properties; InputMode is not exported to
            // the SleepModel.
            exportData.SleepTime = SleepTime.ToString();
            return exportData;
        }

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

        /// <summary>
        /// 文件组件组件同步公共的方法
        /// </summary>
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            return base.SynchronousData(DataModel);
        }



        /// <summary>
        /// 获取代码资源信息
        /// 用于代码生成
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            // Returns a single service, built from the exported model passed in.
            var result = new List<ICodeResourceService>();
            var service = new ResourceService(DataModel);
            result.Add(service);
            return result;
        }

        public class ResourceService : IPyCodeResourceService, IExecuteComponent, IGetLibResourceModel
        {
            private SleepModel dataModel;
            /// <summary>
            /// Both lists start empty, and the constructor adds the time module entry to each of
            /// them, once in each form.
            /// </summary>
            public List<LibResourceModel> LibResourceModels { get; set; } = new List<LibResourceModel>();
            public List<LibResource> DependentLibs { get; set; } = new List<LibResource>();
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new SleepModel();
                foreach (var key in DataModel.Keys)
                {
                    ObjHelper.SetProperty(dataModel, key, DataModel[key]);
                }
                // After the key-by-key copy, SleepTime is read again from the argument as a string
                // through ObjHelper.GetProperty<string> and assigned explicitly.
                dataModel.SleepTime = ObjHelper.GetProperty<string>(DataModel, "SleepTime");
                // Registers an Import of "time" with the ThirdLib type; the same entry goes into
                // LibResourceModels directly and into DependentLibs wrapped in a
                // PythonLibResource, so every service instance reports the dependency.
                var lib = new LibResourceModel(LibTypeEnum.ThirdLib, "time", ImportTypeEnum.Import);
                LibResourceModels.Add(lib);
                DependentLibs.Add(new PythonLibResource(lib));
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                if (varManageService == null)
                {
                    return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid,
                    dataModel.Name);
                }
                else
                {
                    // With the default SleepTime, this gives time.sleep(1000 / 1000.0) indented
                    // one level.
                    var codeStr = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                    return new Interfaces.CodeGenerator.BlockResourceModel(dataModel.Guid,
                        dataModel.Name, codeStr);
                }
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // No import text is produced here; the time module is reported through
                // LibResourceModels and DependentLibs instead.
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // Dividing by 1000.0 turns the millisecond text into float seconds: "500" gives
                // time.sleep(500 / 1000.0), a half-second pause. The value is inserted without
                // quoting or conversion.
                return "time.sleep(" + dataModel.SleepTime + " / 1000.0)";
            }

            /// <summary>
            /// This property is never assigned in this class, so it reads as null.
            /// </summary>
            public List<Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables { get; private set; }
        }
    }

}
