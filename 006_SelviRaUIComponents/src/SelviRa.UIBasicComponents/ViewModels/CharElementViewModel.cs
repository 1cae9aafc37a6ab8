/*
 * View-model for a text element whose Content is either typed in or taken from a bound variable.
 * FontSize, Content and DigitNum carry the DeepClone attribute. Assigning ContentVariable copies
 * the variable's current value into Content. SynchronousData later replaces Content with the raw
 * value of any update whose Guid matches that variable. The view element redraws when Content,
 * FontSize or DigitNum changes, and DigitNum sets how many decimals a numeric Content shows.
 */
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Model.Attributes;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    

    public class CharElementViewModel : UIComponentBase
    {
        /// <summary>
        /// Number of decimal places used when Content is numeric. At 0 or below, the view leaves
        /// the text as it is.
        /// </summary>
        private int __DigitNum;
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;

        static CharElementViewModel()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        private int __FontSize = 16;
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public int FontSize
        {
            get
            {
                return __FontSize;
            }
            set
            {
                SetProperty<int>(ref __FontSize, value);
            }
        }
        /// <summary>
        /// Starts as "test", which matches the default Content the view element draws before any
        /// binding arrives.
        /// </summary>
        private string __Content = "test";
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public string Content
        {
            get
            {
                return __Content;
            }
            set
            {
                SetProperty<string>(ref __Content, value);
            }
        }

        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public int DigitNum
        {
            get
            {
                return __DigitNum;
            }
            set
            {
                SetProperty<int>(ref __DigitNum, value);
            }
        }

        private VariableInfoModel _ContentVariable;
        public VariableInfoModel ContentVariable
        {
            get
            {
                return _ContentVariable;
            }
            set
            {
                // Content is taken as a plain string with no parsing, so any variable value is
                // accepted. Setting null keeps the previous text.
                if (this.TrySetPropRedoUndo("ContentVariable", () => { _ContentVariable = value; }, value, _ContentVariable))
                {
                    if (value != null)
                    {
                        Content = value.VariableValue;
                        RaisePropertyChanged("Content");
                    }
                    RaisePropertyChanged();
                }
            }
        }

        public override bool SynchronousData(SynchronousModel DataModel)
        {
            // Only the Guid of the bound variable is matched. Other updates fall through untouched
            // to the base class.
            if(ContentVariable!=null&& ContentVariable.Guid== DataModel.Guid)
            {
                Content = DataModel.Value;
            }
            return base.SynchronousData(DataModel);
        }

        /// <summary>
        /// The default size of 100 by 30 is fixed for this element, since IsResize is turned off.
        /// </summary>
        public CharElementViewModel()
        {
            ViewTemplate = templateDic["CharElementViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["CharElementSettingTemplate"] as ControlTemplate;
            Width = 100;
            Height = 30;
            ComponentStyle = ComponentViewStyle.General;
            
            IsResize = false;
        }

    }


}
