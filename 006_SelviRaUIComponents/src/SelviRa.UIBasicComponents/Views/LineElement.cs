using SelviRa.UIBasicComponents.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.Views
{
    /// <summary>
    /// Canvas that draws a horizontal line from (0,0) to (lineLength,0). LineLength and LineWidth
    /// are string properties that are parsed with double.Parse on every change, and the width is
    /// truncated to an int. For example, "2.7" gives width 2. A LineType of 1 draws a dotted line,
    /// and any other value draws a solid one. Each callback redraws using the other two current
    /// values.
    /// </summary>
    public class LineElement : Canvas
    {
        public static readonly DependencyProperty LineLengthProperty =
            DependencyProperty.Register("LineLength", typeof(string), typeof(LineElement), new PropertyMetadata("200", LineLengthPropertyChangedCallback));
        public string LineLength
        {
            get { return (string)GetValue(LineLengthProperty); }
            set { SetValue(LineLengthProperty, value); }
        }

        public static readonly DependencyProperty LineWidthProperty =
            DependencyProperty.Register("LineWidth", typeof(string), typeof(LineElement), new PropertyMetadata("2", LineWidthPropertyChangedCallback));
        public string LineWidth
        {
            get { return (string)GetValue(LineWidthProperty); }
            set { SetValue(LineWidthProperty, value); }
        }

        public static readonly DependencyProperty LineTypeProperty =
            DependencyProperty.Register("LineType", typeof(int), typeof(LineElement), new PropertyMetadata(0, LineTypePropertyChangedCallback));
        public int LineType
        {
            get { return (int)GetValue(LineTypeProperty); }
            set { SetValue(LineTypeProperty, value); }
        }

        public LineElement()
        {
            // Matches the property defaults "200", "2" and 0. It is needed because WPF does not
            // run the change callbacks for default values.
            ReDraw(200, 2, false);
        }

        public void ReDraw(double lineLength,int lineWidth,bool isDottedLine=false)
        {
            // The old line is removed so that only one line is ever on the canvas.
            Children.Clear();
            UIHelpers.Translate(-330, 298);
            UIHelpers.ChangeColor(2);
            var point1 = new Point(0, 0);
            var point2 = new Point(point1.X + lineLength, point1.Y);
            Children.Add(UIHelpers.DrawLine(point1, point2,lineWidth,isDottedLine));
            


        }

        private static void LineLengthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as LineElement;
            var lineLength = (string)e.NewValue;
            
            // double.Parse throws when either string is not a number the current culture accepts,
            // and the line is then not redrawn.
            element.ReDraw(double.Parse(lineLength),(int)double.Parse(element.LineWidth), element.LineType==1);
        }

        private static void LineWidthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as LineElement;
           
            var lineWidth = (string)e.NewValue;
            element.ReDraw(double.Parse(element.LineLength), (int)double.Parse(lineWidth), element.LineType == 1);
        }

        private static void LineTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as LineElement;
            // Only the exact value 1 selects dotted. For example, 2 draws a solid line.
            var isDottedLine = (int)e.NewValue==1;
            element.ReDraw(double.Parse(element.LineLength), (int)double.Parse(element.LineWidth), isDottedLine);
        }
    }
}
