/*
 * View model for a progress bar bound to one editor variable by its Guid. BindingVarGuid resolves
 * Variable from the editor's items, and the variable's "VariableValue" attribute, parsed as a
 * number, sets ProgressValue. SynchronousData later replaces ProgressValue from sync messages
 * whose Guid matches the binding. Both paths turn text that does not parse into 0.
 */
using SelviRa.Model.InnerModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    /// <summary>
    /// UIProgressBar进度条
    /// </summary>
    public class UIProgressBar : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        /// <summary>
        /// Loaded once in the static constructor and shared across instances.
        /// </summary>
        private static ResourceDictionary templateDic;


        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UIProgressBar()
        {
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UIProgressBar()
        {
            ViewTemplate = templateDic["UIProgressBarTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIProgressBarSettingTemplate"] as ControlTemplate;
            Height = 28;
            Width = 280;
        }

        #region 字段
        private string _bindingVarGuid;
        private EditorItemBase _variable;
        private double _progressValue;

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
                    // No matching item gives null, and the Variable setter then leaves
                    // ProgressValue as it was.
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
            set {
                if (SetProperty(ref _variable, value)&&value!=null)
                {
                    // Convert.ToString turns a missing attribute into an empty string, which fails
                    // to parse and yields 0. "42.5" yields 42.5 under a culture with a dot
                    // separator. The number is not clamped here.
                    ProgressValue = double.TryParse(Convert.ToString(value.GetAttribute("VariableValue")), out var progress) ? progress : 0;
                }
            }
        }

        public double ProgressValue
        {
            get { return _progressValue; }
            set { SetProperty(ref _progressValue, value);
            }
        }

        #endregion

        #region 方法
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            if (DataModel.Guid == BindingVarGuid)
            {
                // Same parsing as the Variable setter, using the current culture; an unparsable or
                // null Value sets the bar to 0 instead of keeping the last value.
                ProgressValue = double.TryParse(DataModel.Value, out var progress) ? progress : 0;
            }

            return base.SynchronousData(DataModel);
        }
        #endregion
    }
}
