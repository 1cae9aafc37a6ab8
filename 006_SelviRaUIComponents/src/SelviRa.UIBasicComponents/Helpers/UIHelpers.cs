/*
 * Builds WPF Path shapes (lines, rectangles, circles, text, polygons and rotated segment sets)
 * from logical coordinates. Each method shifts x by StartX plus OffsetX and flips y around StartY,
 * so larger logical y goes up the screen; DrawWuLine is the exception. Two pieces of static state
 * are read at the moment each Path is built: CurrentColor, set through ChangeColor, and the
 * offsets, set through Translate. Both must therefore be set before the drawing calls they should
 * affect. The returned Paths are not attached to any panel, so the caller places them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using SelviRa.UIBasicComponents.Constans;

namespace SelviRa.UIBasicComponents.Helpers
{
    public class UIHelpers
    {
        /// <summary>
        /// Written only by Translate and added to every mapped point; the values persist across all
        /// later calls until Translate runs again.
        /// </summary>
        private static int OffsetX = 0;
        private static int OffsetY = 0;
        /// <summary>
        /// Used as the Stroke by every shape method except DrawCNString, which takes its colour as
        /// an argument.
        /// </summary>
        public static SolidColorBrush CurrentColor = Brushes.Black;
        /// <summary>
        /// Codes 0 to 8 select a brush; any other value matches no case and returns Black, because
        /// tColor starts as Black.
        /// </summary>
        public static SolidColorBrush GetColor(int color) //0黑，1红，2绿，3黄，4蓝，5粉，6青，7白，8灰
        {
            var tColor = Brushes.Black;
            switch (color)
            {
                case 0:
                    tColor = Brushes.Black;
                    break;
                case 1:
                    tColor = Brushes.Red;
                    break;
                case 2:
                    tColor = Brushes.Green;
                    break;
                case 3:
                    tColor = Brushes.Yellow;
                    break;
                case 4:
                    tColor = Brushes.Blue;
                    break;
                case 5:
                    tColor = Brushes.Pink;
                    break;
                case 6:
                    tColor = Brushes.Cyan;
                    break;
                case 7:
                    tColor = Brushes.White;
                    break;
                case 8:
                    tColor = Brushes.Gray;
                    break;
            }
            return tColor;
        }
        public static void ChangeColor(int color)
        {
            CurrentColor = GetColor(color);
        }


        /*画线*/
        public static Path DrawLine(Point p1, Point p2, int lineWidth, bool isDottedLine = false)
        {
            var Line = new LineGeometry();
            // Example with zero offsets: p1 = (10, 20) maps to (328 + 10, 302 - 20) = (338, 282).
            Line.StartPoint = new Point(p1.X + Constant.StartX + OffsetX, Constant.StartY - p1.Y + OffsetY);
            Line.EndPoint = new Point(p2.X + Constant.StartX + OffsetX, Constant.StartY - p2.Y + OffsetY);
            var path = new Path();
            path.Stroke = CurrentColor;
            path.StrokeThickness = lineWidth;
            path.Data = Line;
            if (isDottedLine)
            {
                // WPF treats dash values as multiples of StrokeThickness, so the dashes and gaps
                // scale with lineWidth.
                path.StrokeDashArray = DoubleCollection.Parse("2 2");
            }
            return path;
        }
        /*画矩形*/
        public static Path DrawWiredRectangular(Point p, double length, double height, int lineWidth) //线框矩形
        {
            // The mapped point is the rectangle's top-left on screen and the height extends
            // downward, so p is the upper-left corner in logical terms.
            var rect = new RectangleGeometry(new Rect(p.X + Constant.StartX + OffsetX, Constant.StartY - p.Y + OffsetY, length, height));
            var path = new Path();
            path.Stroke = CurrentColor;
            path.StrokeThickness = lineWidth;
            path.Data = rect;

            return path;
        }


        /*画点*/
        public static Path Putpixel_h(Point p, int length, int lineWidth)
        {
            // Draws a horizontal stroke of `length` pixels running right from p.
            var Line = new LineGeometry();
            Line.StartPoint = new Point(p.X + Constant.StartX + OffsetX, Constant.StartY - p.Y + OffsetY);
            Line.EndPoint = new Point(p.X + Constant.StartX + OffsetX + length, Constant.StartY - p.Y + OffsetY);
            var path = new Path();
            path.Stroke = CurrentColor;
            path.StrokeThickness = lineWidth;
            path.Data = Line;

            return path;
        }
        public static Path Putpixel_v(Point p, int length, int lineWidth)
        {
            var Line = new LineGeometry();
            Line.StartPoint = new Point(p.X + Constant.StartX + OffsetX, Constant.StartY - p.Y + OffsetY);
            // Subtracting length moves the end point up the screen, which is toward larger logical
            // y.
            Line.EndPoint = new Point(p.X + Constant.StartX + OffsetX, Constant.StartY - p.Y - length + OffsetY);
            var path = new Path();
            path.Stroke = CurrentColor;
            path.StrokeThickness = lineWidth;
            path.Data = Line;

            return path;
        }

        /// <summary>
        /// Replaces the offsets rather than adding to them. y is negated so that a positive value
        /// shifts shapes up, matching the flipped axis; for example, Translate(5, 10) stores
        /// OffsetY = -10.
        /// </summary>
        public static void Translate(int x, int y)
        {
            OffsetX = x;
            OffsetY = -y;
        }
        /*画文字*/
        public static Path DrawCNString(string str, int size, Point p, SolidColorBrush color, string strFont = "黑体")//文字 汉字
        {
            if (size <= 0)
            {
                // Keeps the em size passed to FormattedText positive.
                size = 1;
            }
            var fontType = new Typeface(strFont);
            var formatText = new FormattedText(str, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, fontType, size, color);
            formatText.TextAlignment = TextAlignment.Left;
            // BuildGeometry treats its origin as the text's top-left, so lifting the origin by
            // `size` puts the top of the text one em above p.
            var geometry = formatText.BuildGeometry(new Point(p.X + Constant.StartX + OffsetX, Constant.StartY - p.Y + OffsetY - size));

            var path = new Path();
            path.Stroke = color;
            path.Data = geometry;
            path.Fill = color;
            return path;
        }
        public static Path DrawWuLine(Point p1, Point p2, int lineWidth)//数学格式直线
        {
            var Line = new LineGeometry();
            // Adds y instead of subtracting it, so y grows down the screen here: (0, 20) maps to
            // screen y 322, where DrawLine would give 282.
            Line.StartPoint = new Point(p1.X + Constant.StartX + OffsetX, Constant.StartY + p1.Y + OffsetY);
            Line.EndPoint = new Point(p2.X + Constant.StartX + OffsetX, Constant.StartY + p2.Y + OffsetY);
            var path = new Path();
            path.Stroke = CurrentColor;
            path.StrokeThickness = lineWidth;
            path.Data = Line;

            return path;
        }


        /*画多边形*/
        public static Path DrawPolygon(Point[] points)
        {
            // Overwrites the caller's array elements with screen coordinates, so the array holds
            // mapped values after the call.
            for (int i = 0; i < points.Length; i++)
            {
                points[i].X += Constant.StartX + OffsetX;
                points[i].Y = Constant.StartY - points[i].Y + OffsetY;
            }
            var figure = new PathFigure();
            // An empty array throws here, because points[0] does not exist.
            figure.StartPoint = points[0];
            figure.Segments.Add(new System.Windows.Media.PolyLineSegment(points, true));
            // WPF fills an open figure as if it were closed, so the fill covers the whole shape
            // while the outline stays open.
            figure.IsClosed = false;
            figure.IsFilled = true;
            var geometry = new System.Windows.Media.PathGeometry();
            geometry.Figures.Add(figure);
            var path = new Path();
            path.Stroke = CurrentColor;
            path.Data = geometry;
            // The fill is always green, whatever CurrentColor is.
            path.Fill = Brushes.Green;
            return path;
        }
        /// <summary>
        /// Each segment is scaled by pro, shifted by (x, y), rotated by `angle` degrees and
        /// translated by (ox, oy). Each result then goes through DrawLine, so it also receives the
        /// screen mapping, and one Path is returned per segment.
        /// </summary>
        public static List<Path> DisplaySlzifuZhuan(double ox, double oy, double x, double y, int[] segments, double angle, double pro, double lineWidth)
        {
            var PathList = new List<Path>();
            double temp, x0, y0, x1, y1, rx0, ry0, rx1, ry1;
            if (pro < Constant.MAX_ERROR)
            {
                // The floor keeps the divisions by pro from dividing by zero.
                pro = Constant.MAX_ERROR;
            }
            // Dividing x and y here and multiplying by pro afterwards leaves (x, y) and (ox, oy)
            // unscaled, while only the segment coordinates are scaled by pro.
            x /= pro; y /= pro;

            if (angle > 360)
            {
                // Subtracts 360 only once, but cos and sin give the same values for any whole
                // turn.
                angle -= 360;
            }
            angle = angle * Constant.HDPI;
            double cosA = Math.Cos(angle);
            double sinA = Math.Sin(angle);
            // The array must hold at least 1 + 4 × segmentCount ints, or reading the groups runs
            // past its end.
            int segmentCount = segments[0];
            int index = 1;
            for (int i = segmentCount; i > 0; i--)//输出线            
            {
                temp = segments[index++];
                x0 = temp;
                temp = segments[index++];
                y0 = temp;
                temp = segments[index++];
                x1 = temp;
                temp = segments[index++];
                y1 = temp;
                // Example with x = y = ox = oy = 0, pro = 1 and angle = 90: the segment
                // (0,0)–(0,15) becomes (0,0)–(-15,0), which is a counter-clockwise turn in y-up
                // space.
                rx0 = (x + x0) * cosA - (y + y0) * sinA + ox / pro;
                ry0 = (x + x0) * sinA + (y + y0) * cosA + oy / pro;
                rx1 = (x + x1) * cosA - (y + y1) * sinA + ox / pro;
                ry1 = (x + x1) * sinA + (y + y1) * cosA + oy / pro;
                Point p1 = new Point(rx0 * pro, ry0 * pro);
                Point p2 = new Point(rx1 * pro, ry1 * pro);
                // The width is truncated toward zero when cast to int.
                PathList.Add(DrawLine(p1, p2, (int)lineWidth));
            }
            return PathList;
        }
        public static Path DrawWiredCircle(Point p, double radius, int lineWidth)//线圆 
        {
            var ellipse = new EllipseGeometry();
            // Only the centre is mapped; the radius is used in pixels as given.
            ellipse.Center = new Point(p.X + Constant.StartX + OffsetX, Constant.StartY - p.Y + OffsetY);
            ellipse.RadiusX = radius;
            ellipse.RadiusY = radius;
            return new Path()
            {
                Stroke = CurrentColor,
                StrokeThickness = lineWidth,
                Data = ellipse,
            };
        }
        /// <summary>
        /// Also maps the caller's array in place. IsClosed draws the edge from the last point back
        /// to the first, so a rectangle needs only its 4 corners. Because IsFilled is false, the
        /// green Fill paints nothing.
        /// </summary>
        public static Path DrawLineLoop(Point[] points, int lineWidth)//可画多边形 矩形的话记得画4个点
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i].X += Constant.StartX + OffsetX;
                points[i].Y = Constant.StartY - points[i].Y + OffsetY;
            }
            var figure = new PathFigure();
            figure.StartPoint = points[0];
            figure.Segments.Add(new System.Windows.Media.PolyLineSegment(points, true));
            figure.IsClosed = true;
            figure.IsFilled = false;
            var geometry = new System.Windows.Media.PathGeometry();
            geometry.Figures.Add(figure);
            var path = new Path();
            path.Stroke = CurrentColor;
            path.Data = geometry;
            path.Fill = Brushes.Green;
            return path;
        }
    }
}
