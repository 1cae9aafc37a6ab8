// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.ControllerMsgModels 中 Garnonex（DDS 采集分析器）的模型与 FC ICD 读取（按调用处写成；
// FC ICD 的 <root><object> 格式以对象的 name 属性为主题名、子元素的 name/startBit/size 属性为信号）。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SelviRa.Model.InnerModel.ControllerMsgModels
{
    /// <summary>
    /// 一个 DDS 主题及其报文
    /// </summary>
    public class DdsTopicMessage
    {
        public string TopicName { get; set; }

        /// <summary>
        /// 主题的报文编号
        /// </summary>
        public string BlockCode { get; set; }

        public MsgDataInfo MsgDataInfo { get; set; }
    }

    /// <summary>
    /// 发给 Garnonex 分析器的配置（序列化为 JSON 交给脚本）
    /// </summary>
    public class GarnoNexAnalysisorConfig
    {
        public AutoTestAnalysisorOp AutoTestAnalysisorOp { get; set; }

        /// <summary>
        /// 要采集的主题
        /// </summary>
        public List<string> CaptureTopicNames { get; set; }
    }

    /// <summary>
    /// 分析器的操作
    /// </summary>
    public enum AutoTestAnalysisorOp
    {
        Executable,
        stop,
    }

    /// <summary>
    /// 当前使用的采集方式
    /// </summary>
    public enum ConvertCurrent
    {
        Convert = 0,
        Garnonex = 1,
        Both = 2,
    }

    /// <summary>
    /// 读取主题
    /// </summary>
    public class LoadDdsTopicHelper
    {
    }

    public static class StaticLoadDdsTopicHelper
    {
        /// <summary>
        /// 读取 FC ICD（&lt;root&gt;&lt;object&gt; 格式）中的主题
        /// </summary>
        public static List<DdsTopicMessage> LoadFcIcd(string fcicdPath, string topicCsvPath)
        {
            var topics = new List<DdsTopicMessage>();
            var xml = new XmlDocument { XmlResolver = null };
            xml.Load(fcicdPath);
            foreach (XmlElement topicNode in xml.SelectNodes("/root/object"))
            {
                var msg = new MsgDataInfo { Name = topicNode.GetAttribute("name") };
                foreach (XmlElement signalNode in topicNode.ChildNodes.OfType<XmlElement>())
                {
                    msg.SignalInMsgs.Add(new SignalInMsg
                    {
                        Name = signalNode.GetAttribute("name"),
                        StartBit = Convert.ToInt32(signalNode.GetAttribute("startBit")),
                        BitLength = Convert.ToInt32(signalNode.GetAttribute("size")),
                    });
                }
                topics.Add(new DdsTopicMessage { TopicName = msg.Name, MsgDataInfo = msg });
            }
            return topics;
        }
    }
}
