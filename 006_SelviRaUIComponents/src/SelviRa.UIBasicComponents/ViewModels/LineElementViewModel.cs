/*
 * View-model for a plain line element. It holds LineWidth, LineLength and LineType as cloneable
 * properties, and all three are styled by templates from the shared resource dictionary. It has no
 * variable bindings, so its values change only through the setting template.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.Attributes;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    

    public class LineElementViewModel : UIComponentBase
    {

        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;

        static LineElementViewModel()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        public LineElementViewModel()
        {
            ViewTemplate = templateDic["LineElementViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["LineElementSettingTemplate"] as ControlTemplate;
            // The width of 200 matches the default LineLength, so the component box starts the
            // same length as the drawn line.
            Width = 200;
            Height = 15;
            ComponentStyle = ComponentViewStyle.General;
            
        }

        private double _LineWidth =2;
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public double LineWidth
        {
            get
            {
                return _LineWidth;
            }
            set
            {
                SetProperty<double>(ref _LineWidth, value);
            }
        }

        /// <summary>
        /// The default of 200 equals the length the view element draws before any binding arrives.
        /// </summary>
        private int __LineLength = 200;

        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public int LineLength
        {
            get
            {
                return __LineLength;
            }
            set
            {
                SetProperty<int>(ref __LineLength, value);
            }
        }
        /// <summary>
        /// The view element draws a dotted line when this is 1, and a solid line for any other
        /// value.
        /// </summary>
        private int __LineType;
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.DeepClone)]
        public int LineType
        {
            get
            {
                return __LineType;
            }
            set
            {
                SetProperty<int>(ref __LineType, value);
            }
        }
    }
}
