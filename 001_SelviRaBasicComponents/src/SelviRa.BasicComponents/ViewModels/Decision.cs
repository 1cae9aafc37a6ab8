/*
 * Implements a branch element for the flow designer: a condition expression that defaults to
 * "true", with up to three incoming lines and two outgoing ones. Its view, settings, line-setting
 * and shortcut templates all come from one shared XAML resource dictionary. CheckError reports an
 * empty condition or two outgoing lines with the same description. ExportProperties adds the
 * condition to a DecisionModel. For code generation the nested ResourceService rebuilds a
 * DecisionModel from that exported ElementModel and passes the condition on through a
 * DecisionBlockResourceModel; it returns no import or logic text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Model.ExportModel;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.BasicComponents.Models.ExportModel;
using Newtonsoft.Json;
using CodeRes = SelviRa.Interfaces.ComponentInterface.ResourceClass;
using CodeInter = SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Interfaces.CodeGenerator;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 抉择
    /// </summary>
    public class Decision : InvokableBase
    {
        #region 反序列化缓存

        /// <summary>
        /// 属性模板地址
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/BasicComponentsStyles.xaml";
        /// <summary>
        /// 模板对象
        /// </summary>
        static ResourceDictionary templateDic;

        #endregion

        /// <summary>
        /// 判断模板
        /// </summary>
        static Decision()
        {
            // A static constructor runs once, before the first Decision is used, so every instance
            // reads templates from this one parsed dictionary rather than loading the XAML again.
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// 判断条件
        /// </summary>
        public string ConditionContent
        {
            get { return _conditionContent; }
            set
            {
                SetProperty(ref _conditionContent, value);
            }
        }
        /// <summary>
        /// The field is public, so code that writes it directly skips SetProperty and raises no
        /// change notification. The "true" default means a new element passes the empty-condition
        /// check.
        /// </summary>
        public string _conditionContent = "true";

        /// <summary>
        /// 构造
        /// </summary>
        public Decision()
        {
            // The cast uses "as", so an entry that is not a ControlTemplate leaves the property
            // null instead of throwing.
            ViewTemplate = templateDic["DecisionViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["DecisionSettingTemplate"] as ControlTemplate;
            IsLink = true; // 是否显示连接点
            IsResize = true; // 是否可调整大小
            IsShowBorder = false;//是否显示边框
            IsUnique = false; // 是否具有唯一性  具有唯一性时无法进行复制
            Width = 170d;
            Height = 95d;
            IsDoubleClickOpen = false;
            EnterLineCountLimit = 3;
            // At most two outgoing lines, which CheckError compares when exactly two are present.
            TargetLineCountLimit = 2;
            LineSettingTemplate = templateDic["DecisionLineSettingTemplate"] as ControlTemplate;
            // The description given to new lines. If both outgoing lines keep this value,
            // CheckError reports that both branches are the same.
            DefauleLineDescribe = "True";
            ShortcutTemplate = templateDic["DecisionShortcutTemplate"] as ControlTemplate;
        }
        #region 基本功能

        /// <summary>
        /// 导出模型属性定义
        /// </summary>
        /// <returns>返回继承ExportModelBase的类</returns>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            DecisionModel decisionModel = new DecisionModel();
            // The dataModel argument is ignored. Base properties are always written into a new
            // DecisionModel, and the condition is then added to it.
            base.ExportProperties(decisionModel);
            decisionModel.ConditionContent = ConditionContent;
            return decisionModel;
        }

        /// <summary>
        /// 检查文本内容是否具有错误问题
        /// 内容校验
        /// </summary>
        /// <param name="ErrorText">可以自己预先想好的文本以便减少校验的判定</param>
        /// <returns></returns>
        public override string CheckError(string ErrorText = null)
        {
            //获取ViewModel对象来判断
            ObservableCollection<LineViewModel> targetGuidList = TargetGuidList;
            bool IsEqualDescribe = false;
            // The descriptions are compared only when exactly two outgoing lines exist. With zero
            // or one line, no duplicate-branch error can arise.
            if (targetGuidList.Count == 2 && targetGuidList[0].Describe == targetGuidList[1].Describe)
            {
                IsEqualDescribe = true;
            }
            // Clearing the text first keeps an earlier error from being reported again once the
            // problem is gone.
            this.ErrorText = "";
            if (IsEqualDescribe)
            {
                this.ErrorText = "抉择逻辑判断均为" + targetGuidList[0].Describe;
            }
            // This check runs last, so it overwrites the duplicate-branch message. For example,
            // with two lines both described "True" and an empty condition, only the
            // missing-condition text is passed on.
            if (string.IsNullOrEmpty(ConditionContent))
            {
                this.ErrorText = "未输入抉择条件";
            }
            // The base method receives an empty string when neither check found a problem.
            return base.CheckError(this.ErrorText);
        }
        /// <summary>
        /// 搜索
        /// </summary>
        public override bool Search(string Keyword) => base.Search(Keyword);

        /// <summary>
        /// 检查连接目标
        /// </summary>
        public override bool CheckLinkTarget(SelviRa.Toolkit.Interfaces.ILogicDesignItem item) => base.CheckLinkTarget(item);

        /// <summary>
        /// 检查被连接目标
        /// </summary>
        public override bool CheckPassiveLink(SelviRa.Toolkit.Interfaces.ILogicDesignItem item) => base.CheckPassiveLink(item);

        /// <summary>
        /// 数据同步
        /// 仅主体对象当前类型继承该方法时候可调用
        /// 返回True是不支持的方法
        /// </summary>
        /// <param name="DataModel">编辑器内同步的数据，内部的标识通过区分</param>
        public override bool SynchronousData(SynchronousModel DataModel) => base.SynchronousData(DataModel);
        /// <summary>
        /// 获取代码资源服务
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var resList = new List<ICodeResourceService>();
            ResourceService service = new ResourceService(DataModel);
            resList.Add(service);
            return resList;
        }
        public class ResourceService : IPyCodeResourceService, CodeInter.IConditionalExecuteComponent
        {
            private DecisionModel dataModel;
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new DecisionModel();
                // Every key of the exported model is copied into the service's own DecisionModel
                // instance, so later changes to the source collection do not alter it.
                foreach (var key in DataModel.Keys)
                {
                    dataModel.SetProperty(key, DataModel[key]);
                }
                // The typed ConditionContent property is set explicitly from the stored
                // "ConditionContent" value, in addition to the key copy above.
                dataModel.ConditionContent = DataModel.GetProperty<string>("ConditionContent");
            }

            /// <summary>
            /// Nothing in this class assigns this property, so it remains null.
            /// </summary>
            public List<LibResource> DependentLibs { get; private set; }

            public string ExecutionCondition => dataModel.ConditionContent;

            /// <summary>
            /// Condition and ExecutionCondition return the same expression, each serving one of the
            /// two implemented interfaces.
            /// </summary>
            public string Condition => dataModel.ConditionContent;

            public System.Collections.Generic.List<SelviRa.Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables => throw new NotSupportedException();

            public SelviRa.Interfaces.CodeGenerator.BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // The condition travels on the block model itself. The import and logic snippet
                // methods below return null, so this element emits no text of its own.
                return new DecisionBlockResourceModel(dataModel.Guid, dataModel.Name) { Condition = dataModel.ConditionContent };
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                return null;
            }
        }
        #endregion
    }
}
