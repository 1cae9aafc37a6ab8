// 替身：SelviRa 宿主 IDE 的调试通道 SelviRa.Core.SocketServices.UdpSend：把界面上的修改以 JSON 经 UDP 发给运行中的脚本（本机，端口可设）。
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using SelviRa.Model.RequestModel;

namespace SelviRa.Core.SocketServices
{
    public static class UdpSend
    {
        public static string DebugHost { get; set; } = "127.0.0.1";

        public static int DebugPort { get; set; } = 9600;

        public static void SendDebugMessage(RunSendModel model)
        {
            var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(model));
            using (var client = new UdpClient())
            {
                client.Send(data, data.Length, DebugHost, DebugPort);
            }
        }
    }
}

namespace SelviRa.Model.RequestModel
{
    using System.Collections.Generic;
    using SelviRa.Model.Enums;

    /// <summary>
    /// 发给运行中脚本的一条消息
    /// </summary>
    public class RunSendModel
    {
        public string Guid { get; set; }

        public WpfToPythonCode Code { get; set; }

        public List<string> GuidList { get; set; }

        public string JsonData { get; set; }
    }
}

namespace SelviRa.Model.WebModel
{
    /// <summary>
    /// 服务器请求的结果
    /// </summary>
    public class TResult
    {
        public bool IsSuccessful { get; set; }
    }
}
