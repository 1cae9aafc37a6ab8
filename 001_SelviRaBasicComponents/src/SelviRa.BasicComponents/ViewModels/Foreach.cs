/*
 * A resizable loop component that walks over a collection variable held in ArrayModel.
 * GetVariables adds one inner variable for the current loop item. Its name is the array's name
 * plus "LoopItem" and its type is the array's item type. ExportProperties writes the array Guid
 * and the Guid of the first variable from GetVariables into a ForeachModel. ResourceService reads
 * those two values back and uses them to build a ForLoopBlockResourceModel. RefreshNotification,
 * DeleteItemCheckTarget and ReplaceRelativeIds keep ArrayModel pointing at the right variable when
 * that variable changes, is deleted, or has its Guid remapped during a clone.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using GuiLabs.Undo;
using SelviRa.BasicComponents.Models.ExportModel;
using CodeRes = SelviRa.Interfaces.ComponentInterface.ResourceClass;
using CodeInter = SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Interfaces.CodeGenerator;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 时间复杂度为O(n)的查询【绘图序列号 88.2】 
    /// </summary>
    public class Foreach : LoopBase
    {
        /// <summary>
        /// 集合对象
        /// </summary>
        private VariableInfoModel _ArrayModel;

        /// <summary>
        /// 集合对象
        /// </summary>
        public VariableInfoModel ArrayModel
        {
            get => _ArrayModel;
            set
            {
                // The change goes through the undo helper, and notification is raised only when it
                // reports success.
                if (this.TrySetPropRedoUndo(nameof(ArrayModel), () => { _ArrayModel = value; }, value, _ArrayModel))
                {
                    RaisePropertyChanged(nameof(ArrayModel));
                }
            }
        }

        #region 反序列化缓存

        /// <summary>
        /// 属性模板地址
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";

        /// <summary>
        /// 模板对象
        /// </summary>
        private static ResourceDictionary templateDic;

        #endregion

        #region 构造

        /// <summary>
        /// 可见条件判断模板
        /// </summary>
        static Foreach()
        {
            // This type loads InvokableStyles.xaml, unlike the note and continue components.
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造
        /// </summary>
        public Foreach()
        {
            ViewTemplate = templateDic["ForeachViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["ForeachSettingTemplate"] as ControlTemplate;
            IsLink = true; // 是否显示连接点
            IsResize = true; // 是否可调整大小
            IsShowBorder = true;
            //是否显示边框
            IsUnique = false; // 是否具有唯一性  具有唯一性时无法进行复制
            IsDoubleClickOpen = false;
            // 400 by 230 is only the starting size, since IsResize is true.
            Width = 400d;
            Height = 230d;
        }
        #endregion
        #region 重写基础功能

        /// <summary>
        /// 刷新通知更新
        /// 会频发调用，请勿再此堆上重量级逻辑
        /// </summary>
        /// <param name="designItem"></param>
        /// <param name="refreshType">刷新类型</param>
        public override void RefreshNotification(EditorItemBase designItem,
            RefreshTypes refreshType = RefreshTypes.Default)
        {
            // The base refresh always runs; only Default refreshes go on to re-resolve the array.
            base.RefreshNotification(designItem, refreshType);
            if (refreshType != RefreshTypes.Default) { return; }
            //只有对象的标识改变的时候才会重新设置内部变量
            if (ArrayModel != null && ArrayModel.Guid == designItem.Guid)
            {
                // When the refreshed item is the referenced array, ArrayModel is replaced through
                // its setter by the first variable the item reports, so the change is undoable.
                ArrayModel = designItem.GetVariables(true, true)[0];
            }
        }

        /// <summary>
        /// 导出模型属性定义
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            // A new ForeachModel is always used whatever argument is passed, and base fills in the
            // shared properties.
            ForeachModel forModel = new ForeachModel();
            base.ExportProperties(forModel);
            // With no array chosen, ArrayGuid is exported as null.
            forModel.ArrayGuid = ArrayModel?.Guid;
            var list = GetVariables(true, true);
            // ItemGuid is left unset when GetVariables returns nothing; otherwise it is the Guid
            // of the first variable in the list.
            if (list != null && list.Count > 0)
            {
                forModel.ItemGuid = GetVariables(true, true)[0].Guid;
            }
            return forModel;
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
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            if (Guid == DataModel.Guid)
            {
                switch (DataModel.Key)
                {

                }
            }

            return base.SynchronousData(DataModel);
        }

        /// <summary>
        /// 检查被删除的标识是否关联了该标识的字段
        /// </summary>
        /// <param name="deleteItem">被删除的标识对象</param>
        public override bool DeleteItemCheckTarget(SelviRa.Toolkit.Interfaces.ILogicDesignItem deleteItem)
        {
            // Only deletions of variables matter here; the type is compared as the enum's name
            // string.
            if (deleteItem.Type.Equals(ComponentType.Variable.ToString()))
            {
                if (ArrayModel != null && ArrayModel.Guid == deleteItem.Guid)
                {
                    // The reference is cleared with the current value passed as the old one, so
                    // the clearing can be undone.
                    ActionManager.Instance.SetProperty(this, nameof(ArrayModel), null, ArrayModel);//撤回修改
                }
            }

            return base.DeleteItemCheckTarget(deleteItem);
        }
        /// <summary>
        /// 项目克隆时进行的相对关系替换
        /// 主要替换标识和关联的部分（label、事件Id、关联Id）
        /// </summary>
        /// <param name="map">映射列表</param>
        public override void ReplaceRelativeIds(Dictionary<string, string> map)
        {
            base.ReplaceRelativeIds(map);

            // Pairs map old Guids to new ones; the first match wins and the loop stops.
            foreach (var pair in map)
            {
                if (pair.Key == ArrayModel?.Guid)
                {
                    // The Guid is changed on the existing model, not through the setter, so no
                    // undo entry or change notification is raised.
                    ArrayModel.Guid = pair.Value;
                    break;
                }
            }
        }
        /// <summary>
        /// 获取所有自己内部创建的变量
        /// </summary>
        public override List<VariableInfoModel> GetVariables(bool IsSelfBuilt = true, bool isBuiltIncomponent = true)
        {
            List<VariableInfoModel> list = base.GetVariables(IsSelfBuilt, isBuiltIncomponent);
            // The property is read once into a local so both the check and the initializer use the
            // same value.
            var ArrayModel = this.ArrayModel;
            //生成循环条目标识
            if (isBuiltIncomponent && ArrayModel != null)
            {
                // A new inner variable is built on each call. For example, an array named "scores"
                // yields "scoresLoopItem", typed as the array's item type and sharing the
                // component's Region and FatherId. When isBuiltIncomponent is false, only the base
                // list is returned.
                list.Add(new VariableInfoModel()
                {
                    Guid = NewInterneVariableGuid(),
                    VariableName = ArrayModel.VariableName + "LoopItem",
                    VariableValue = string.Empty,
                    // 循环体取数组的条目类型
                    VariableType = ArrayModel.ArrayItemType,
                    ObjectDefineGuid = ArrayModel.ObjectDefineGuid,
                    Region = Region,
                    VariableSource = VariableSourceEnum.InnerVariable,
                    FatherId = FatherId, // 设置匿名变量的父亲Id
                    Description = this.DisplayName
                });
            }
            return list;
        }
        /// <summary>
        /// 获取代码资源服务
        /// </summary>
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            var resService = new ResourceService(DataModel);

            // Exactly one service is returned, built from the exported model.
            return new List<ICodeResourceService>() { resService };
        }

        /// <summary>
        /// 代码生成资源服务
        /// </summary>
        public class ResourceService : IPyCodeResourceService, CodeInter.IForeachLoopContentComponent
        {
            private ForeachModel dataModel;
            public ResourceService(ElementModel eleModel)
            {
                // Copying the keys into a ForeachModel lets the typed ArrayGuid and ItemGuid be
                // read back out.
                this.dataModel = new ForeachModel();
                foreach (var key in eleModel.Keys)
                {
                    dataModel.SetProperty(key, eleModel[key]);
                }

                // These properties expose the exported Guids through the loop-content interface.
                this.ItemsSourceGuid = dataModel.ArrayGuid;
                this.ItemGuid = dataModel.ItemGuid;
            }

            /// <summary>
            /// 遍历源集合变量guid
            /// </summary>
            public string ItemsSourceGuid { get; set; }

            /// <summary>
            /// 获取当前循环体条目变量guid
            /// </summary>
            public string ItemGuid { get; set; }

            /// <summary>
            /// 获取当前组件依赖的页面组件库
            /// </summary>
            public List<LibResource> DependentLibs { get; private set; }

            /// <summary>
            /// 获取当前组件生成的内部变量资源
            /// </summary>
            public List<VariableInfoModel> InternalVariables => throw new NotSupportedException();

            /// <summary>
            /// 获取标识对应的代码块资源模型
            /// </summary>
            /// <param name="varManageService">代码管理服务</param>
            /// <returns></returns>
            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // The block carries the element's Guid, its name, the source collection Guid and
                // the loop-item Guid.
                return new ForLoopBlockResourceModel(dataModel.Guid, dataModel.Name, dataModel.ArrayGuid, dataModel.ItemGuid);
            }

            /// <summary>
            /// 获取标识对应的 import 语句，仅限于需要生成 import 语句的组件调用
            /// </summary>
            /// <param name="varManageService">代码管理服务</param>
            /// <returns></returns>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                // A null result means this component contributes no import statement.
                return null;
            }

            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // No logic text is produced here; the block model is the only generated output.
                return null;
            }
        }
        #endregion
    }
}
