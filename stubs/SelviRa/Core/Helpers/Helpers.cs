// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers 中的小工具：Guid、日志、工程目录、界面线程、ICD 报文检查。
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using SelviRa.Model.InnerModel;

namespace SelviRa.Core.Helpers
{
    public static class IdHelper
    {
        public static string NewGuid()
        {
            return Guid.NewGuid().ToString();
        }
    }

    public static class LogHelper
    {
        public static void Error(string message, bool isShow = false)
        {
            Trace.WriteLine("[Error] " + message);
        }
    }

    /// <summary>
    /// 当前工程：资源文件放在工程目录下
    /// </summary>
    public class ProjectHelper
    {
        public static ProjectHelper Instance { get; } = new ProjectHelper();

        /// <summary>
        /// 工程目录，默认为当前目录
        /// </summary>
        public string ProjectDirectory { get; set; } = Directory.GetCurrentDirectory();

        /// <summary>
        /// 工程中的相对路径 → 绝对路径
        /// </summary>
        public string GetProjectNodeFullPath(string relativePath)
        {
            return Path.GetFullPath(Path.Combine(ProjectDirectory, relativePath ?? ""));
        }

        /// <summary>
        /// 在工程的资源目录中建一个文件，返回它在工程中的相对路径
        /// </summary>
        public string CreateResourceFile(string guid, string fileName, string content)
        {
            var relativePath = Path.Combine("Resources", guid, fileName);
            var fullPath = GetProjectNodeFullPath(relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, content);
            return relativePath;
        }
    }

    public static class DispatcherHelper
    {
        /// <summary>
        /// 在界面线程上执行；没有界面时直接执行
        /// </summary>
        public static void UIInvoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }

    public static class CheckIcdMsgDataLegalHelper
    {
        /// <summary>
        /// 检查报文的信号：位长为正、互不重叠；不合法的记入日志
        /// </summary>
        public static bool CheckIcdMsgData(List<SignalInMsg> signals, string msgName)
        {
            var legal = true;
            var ordered = signals.OrderBy(s => s.StartBit).ToList();
            for (var i = 0; i < ordered.Count; i++)
            {
                if (ordered[i].BitLength <= 0 || (i > 0 && ordered[i - 1].StartBit + ordered[i - 1].BitLength > ordered[i].StartBit))
                {
                    LogHelper.Error($"报文 {msgName} 的信号 {ordered[i].Name} 位置不合法");
                    legal = false;
                }
            }
            return legal;
        }
    }

    /// <summary>
    /// 运行界面打开时的参数：服务器地址与用例步骤
    /// </summary>
    public class SelviRaUIOpenParameter
    {
        public static SelviRaUIOpenParameter Instance { get; } = new SelviRaUIOpenParameter();

        /// <summary>
        /// 服务器地址（含协议与端口），默认本机
        /// </summary>
        public string Ip { get; set; } = "http://127.0.0.1";

        public string StartId { get; set; }
    }

    /// <summary>
    /// 以表单字段 POST 到服务器
    /// </summary>
    public class HttpPostRequestClient
    {
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void SetField(string name, string value)
        {
            fields[name] = value;
        }

        public async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> PostAsync(string url)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                return await client.PostAsync(url, new System.Net.Http.FormUrlEncodedContent(fields));
            }
        }
    }
}
