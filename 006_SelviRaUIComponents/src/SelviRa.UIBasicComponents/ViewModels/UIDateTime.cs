/*
 * View model for a read-only date-time display bound to one editor variable by its Guid. Setting
 * BindingVarGuid looks the variable up in the editor's item list and fills Variable. Variable in
 * turn copies its "VariableValue" attribute into StrDateTime as text. After that, SynchronousData
 * keeps StrDateTime current by taking the value from any sync message whose Guid matches the
 * binding. Both templates come from one resource dictionary loaded once for the type.
 */
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    /// <summary>
    /// 文本标签
    /// </summary>
    public class UIDateTime : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        /// <summary>
        /// Shared by all instances: it is loaded once in the static constructor, so each new
        /// component only indexes into it.
        /// </summary>
        private static ResourceDictionary templateDic;


        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UIDateTime()
        {
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UIDateTime()
        {
            // The as casts give null instead of throwing when an entry is not a ControlTemplate.
            ViewTemplate = templateDic["UIDateTimeTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIDateTimeSettingTemplate"] as ControlTemplate;
            Height = 28;
            Width = 120;
            IsShowUIBorder = true;
        }

        #region 字段
        private string _bindingVarGuid;
        private EditorItemBase _variable;
        private string _strDateTime;
        #endregion

        #region 属性

        /// <summary>
        /// 绑定变量的Guid
        /// </summary>
        public string BindingVarGuid
        {
            get { return _bindingVarGuid; }
            set
            {
                if (SetProperty(ref _bindingVarGuid, value))
                {
                    // FirstOrDefault gives null when no item has this Guid, and the Variable
                    // setter then leaves StrDateTime as it was.
                    Variable = EditorStudioViewModel.Instance.TotalEditorItems.FirstOrDefault(o => o.Guid == value);
                }

            }
        }

        /// <summary>
        /// 绑定的变量实体
        /// </summary>
        [JsonIgnore]
        public EditorItemBase Variable
        {
            get { return _variable; }
            set
            {
                if (SetProperty(ref _variable, value) && value != null)
                {
                    // The value is kept as text; a missing attribute yields null through the
                    // null-conditional.
                    StrDateTime = value.GetAttribute("VariableValue")?.ToString();
                }
            }
        }

        public string StrDateTime
        {
            get { return _strDateTime; }
            set { SetProperty(ref _strDateTime, value);
            }
        }

        #endregion

        #region 方法
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            // Plain string equality, so a null binding matches only a message whose Guid is also
            // null; the base method runs whether or not it matched.
            if (DataModel.Guid == BindingVarGuid)
            {
                StrDateTime = DataModel.Value;
            }

            return base.SynchronousData(DataModel);
        }
        #endregion
    }
}
