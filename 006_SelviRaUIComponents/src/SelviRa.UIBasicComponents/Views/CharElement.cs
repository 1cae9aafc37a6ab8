/*
 * Canvas that renders a string as a single Path through UIHelpers.DrawCNString. Content, FontSize
 * and DigitNum each trigger a full redraw, passing the other two current values. When the text is
 * numeric and DigitNum is positive, it is formatted to that many decimal places first.
 */
using SelviRa.UIBasicComponents.Helpers;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace SelviRa.UIBasicComponents.Views
{
    public class CharElement : Canvas
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(string), typeof(CharElement), new PropertyMetadata("test", ContentPropertyChangedCallback));
        public string Content
        {
            get { return (string)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register("FontSize", typeof(int), typeof(CharElement), new PropertyMetadata(16, FontSizePropertyChangedCallback));
        public int FontSize
        {
            get { return (int)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public static readonly DependencyProperty DigitNumProperty =
            DependencyProperty.Register("DigitNum", typeof(int), typeof(CharElement), new PropertyMetadata(0, DigitNumPropertyChangedCallback));
        public int DigitNum
        {
            get { return (int)GetValue(DigitNumProperty); }
            set { SetValue(DigitNumProperty, value); }
        }

        public CharElement()
        {
            // Draws the default values by hand, because WPF does not run the change callbacks for
            // a property's default value.
            ReDraw("test", 16);
        }

        /// <summary>
        /// Matches an optional sign followed either by digits with an optional point and fraction,
        /// or by a point and digits. So "12", "-3." and ".5" pass, while "1e3" and "" do not.
        /// </summary>
        private bool IsNumeric(string value)
        {
            return Regex.IsMatch(value, @"^[+-]?(\d+[.]?\d*|[.]\d+)$");
        }

        public void ReDraw(string str,int fontSize, int digitNum=0)
        {
            Children.Clear();
            UIHelpers.Translate(-320, 280);
            // A null Content is drawn as empty text, and empty text never counts as numeric.
            str = str ?? string.Empty;
            if (IsNumeric(str)&&digitNum>0)
            {
                // Builds a format pattern with one zero per decimal place. For example, DigitNum 2
                // gives "0.00", so "3.14159" is shown with two decimals.
                string digits = "0.";
                for (int i = 0; i < digitNum; i++)
                {
                    digits+="0";
                }
                str = new NPOI.SS.Util.DecimalFormat(digits).Format(str);
            }
            Path p = UIHelpers.DrawCNString(str, fontSize, new Point(0, 0), UIHelpers.GetColor(2), "黑体");
            Children.Add(p);
            
        }

        private static void ContentPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as CharElement;
            var content = (string)e.NewValue;
            element.ReDraw(content,element.FontSize, element.DigitNum);
        }

        private static void FontSizePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as CharElement;
            var fontSize = (int)e.NewValue;
            element.ReDraw(element.Content, fontSize, element.DigitNum);
        }

        private static void DigitNumPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as CharElement;
            var digitNum = (int)e.NewValue;
            element.ReDraw(element.Content, element.FontSize, digitNum);
        }
    }
}
