/*
 * Canvas that draws an arrow. The head is a triangle with its base from (-3,0) to (3,0) and its
 * tip at (0,10). The tail is a vertical stroke of tailLength that starts at (0,-tailLength). Every
 * change of LineLength clears the canvas and redraws it with the new length.
 */
using SelviRa.UIBasicComponents.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.Views
{
    public class ArrowElement : Canvas
    {
        public static readonly DependencyProperty LineLengthProperty =
            DependencyProperty.Register("LineLength", typeof(int), typeof(ArrowElement), new PropertyMetadata(20, LineLengthPropertyChangedCallback));
        public int LineLength
        {
            get { return (int)GetValue(LineLengthProperty); }
            set { SetValue(LineLengthProperty, value); }
        }
        public ArrowElement()
        {
            // The default LineLength of 20 is drawn by hand, because WPF does not invoke the
            // change callback for a property's default value.
            ReDraw(20);
        }

        public void ReDraw(int tailLength)
        {
            // The old shapes are removed so that repeated redraws do not pile up.
            Children.Clear();
            var point1 = new Point(-3, 0);
            var point2 = new Point(3, 0);
            var point3 = new Point(0, 10);
            // The color and translation are set on UIHelpers before the two shapes are created.
            UIHelpers.ChangeColor(2);
            UIHelpers.Translate(-323, 285);
            Children.Add(UIHelpers.DrawPolygon(new Point[] { point1, point2, point3 }));
            Children.Add(UIHelpers.Putpixel_v(new Point(0, -tailLength), tailLength, 2));

        }

        private static void LineLengthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as ArrowElement;
            var lineLength = (int)e.NewValue;
            element.ReDraw(lineLength);
        }
    }
}
