using System.Collections.Generic;

namespace SelviRa.SelveZa.Helper
{
    /// <summary>
    /// topic.csv文件的读取结果
    /// </summary>
    public class TopicCsvFileInfo
    {
        /// <summary>
        /// 每行第一个DDS话题名与该行全部DDS话题名的对应
        /// </summary>
        public Dictionary<string, List<string>> topicName2topicNamesDic = new Dictionary<string, List<string>>();
        /// <summary>
        /// 设备名与机号（话题名中“-”前的编号）的对应
        /// </summary>
        public Dictionary<string, string> DeviceName2DeviceNumberDic = new Dictionary<string, string>();
        /// <summary>
        /// DDS话题名与消息号的对应
        /// </summary>
        public Dictionary<string, string> topicName2messageNumberDic = new Dictionary<string, string>();
    }
}
