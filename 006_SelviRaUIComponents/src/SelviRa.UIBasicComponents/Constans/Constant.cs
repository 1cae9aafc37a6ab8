/*
 * Shared drawing constants: the canvas origin that UIHelpers maps points onto, a small-value floor
 * and a degree-to-radian factor.
 */
using System;

namespace SelviRa.UIBasicComponents.Constans
{
    public class Constant
    {
        public const int StartX = 328;
        public const int StartY = 302;
        public const int Y_CENTER1 = 256;
        public const double MAX_ERROR = 1e-06;//误差极限
        public const double HDPI = 0.017453292519943295;      //Math.PI/180;   计算弧度值 角度=弧度*180/3.14159265     弧度=角度*3.14159265 /180
        public const int FX_CENTER = 0;
        public const int FY_CENTER = 0;
        public const int FX_CENTER1 = 0;
        public const int FY_CENTER1 = Y_CENTER1;
        /// <summary>
        /// Laid out as a segment count (3) followed by three x0,y0,x1,y1 groups, which is the
        /// format DisplaySlzifuZhuan reads.
        /// </summary>
        public static int[] trangle1 = new int[] { 3, 0, 0, 15, -9, 15, -9, 15, 9, 15, 9, 0, 0 };
    }
}
