/*
 * Implements a terminal element for the flow designer: a fixed 52×52 shape that accepts incoming
 * lines but allows no outgoing ones. Its templates come from the same style dictionary Decision
 * uses. Export adds nothing beyond the base properties. For code generation, the nested
 * ResourceService copies the exported ElementModel and builds a block. The block body is whatever
 * exit code the code management service returns for this element's Guid, indented by that same
 * service.
 */
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CodeRes = SelviRa.Interfaces.ComponentInterface.ResourceClass;
using CodeInter = SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 结束实体【绘图序列号 72度】
    /// </summary>
    public class End : InvokableBase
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
        /// 四方形模板
        /// </summary>
        static End()
        {
            // This static field belongs to End, so End parses its own copy of the dictionary once,
            // separately from Decision's copy of the same URI.
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        /// <summary>
        /// 构造
        /// </summary>
        public End()
        {
            ViewTemplate = templateDic["EndViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["EndSettingTemplate"] as ControlTemplate;
            IsLink = true; // 是否显示连接点
            IsResize = false; // 是否可调整大小
            IsShowBorder = false;//是否显示边框
            IsUnique = false; // 是否具有唯一性  具有唯一性时无法进行复制
            Width = 52d;
            Height = 52d;
            IsDoubleClickOpen = false;
            // A limit of zero means no line may leave this element. The limit on incoming lines
            // stays at the base default.
            TargetLineCountLimit = 0;
        }

        #region 重写基类方法

        /// <summary>
        /// 导出模型属性定义
        /// </summary> 
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // The caller's model is passed through unchanged, so the result is exactly what the
            // base builds.
            return base.ExportProperties(dataModel);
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
        public override bool SynchronousData(SelviRa.Model.InnerModel.SynchronousModel DataModel) => base.SynchronousData(DataModel);
        #endregion
        #region 代码生成服务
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
        public class ResourceService : IPyCodeResourceService, CodeInter.IExecuteComponent
        {
            private ElementModel dataModel;
            public ResourceService(ElementModel eleModel)
            {
                dataModel = new ElementModel();
                // Every key is copied into a new ElementModel held by this service, so later
                // changes to the source collection do not affect generation.
                foreach (var key in eleModel.Keys)
                {
                    dataModel.SetProperty(key, eleModel[key]);
                }
            }

            /// <summary>
            /// These members throw NotSupportedException, so code generation must not read them for
            /// an End element.
            /// </summary>
            public List<LibResource> DependentLibs => throw new NotSupportedException();

            public System.Collections.Generic.List<SelviRa.Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables => throw new NotSupportedException();

            public SelviRa.Interfaces.CodeGenerator.BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // The logic snippet is fetched first and then indented by the same service, so the
                // block body follows that service's indentation.
                return new BlockResourceModel(dataModel.Guid, dataModel.Name, varManageService.Indent(GetLogicCodeSnippet(varManageService)));
            }

            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // Decision returns null here, but End throws, so asking End for an import snippet
                // fails.
                throw new NotSupportedException();
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // The ?? "" fallback keeps null out of Indent. When the service has no exit code
                // for this Guid, the block body is built from an empty string.
                return varManageService.GetExitCode(dataModel.Guid) ?? "";
            }
        }
        #endregion
    }
}
