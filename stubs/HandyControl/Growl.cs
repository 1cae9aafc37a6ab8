// 替身：HandyControl 的 HandyControl.Controls.Growl（桌面右上角的通知）：只含各部件调用的成员，通知写到跟踪输出。
using System.Diagnostics;

namespace HandyControl.Controls
{
    public static class Growl
    {
        public static void Success(string message)
        {
            Trace.WriteLine("[Success] " + message);
        }

        public static void Info(string message)
        {
            Trace.WriteLine("[Info] " + message);
        }

        public static void Error(string message)
        {
            Trace.WriteLine("[Error] " + message);
        }
    }
}
