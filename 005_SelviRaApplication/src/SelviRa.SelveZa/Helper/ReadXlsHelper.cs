/*
 * Reads three comma-separated files, decoded as GB2312, into lookup structures, skipping each
 * file's first line as a header. One groups byte-range copy records by message number and sorts
 * each group by start byte. Another maps topic names to message numbers, to topic groups, and to
 * plane and device. The third turns each row into a TopicData record. The static methods share no
 * state, and each handles failure differently: the first swallows errors, the second lets them
 * reach the caller, and the third logs them.
 */
using SelviRa.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace SelviRa.SelveZa.Helper
{
    public class ReadXlsHelper
    {
        //读TopicCopyInfo
        public static Dictionary<string, List<TopicCopyInfo>> LoadTopicCopyInfo(string fileName)
        {
            // Records are grouped here in file order; the returned dictionary is filled only after
            // the whole file has parsed, so a failure while reading returns it empty.
            Dictionary<string, List<TopicCopyInfo>> copyInfosByMessage = new Dictionary<string, List<TopicCopyInfo>>();
            Dictionary<string, List<TopicCopyInfo>> sortedCopyInfos = new Dictionary<string, List<TopicCopyInfo>>();
            try {
                using StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read), Encoding.GetEncoding("GB2312"));
                string line = "";
                bool isFirst = true;
                while ((line = reader.ReadLine()) != null)
                {
                    if (isFirst) { isFirst = false; continue; }
                    string[] columns = line.Split(',');
                    // Rows with any blank field are skipped, including a row with a trailing
                    // comma. A row with fewer than four columns throws instead, and the catch then
                    // gives an empty result.
                    if (columns.All(x => x.Trim() != ""))
                    {
                        TopicCopyInfo topicCopyInfo = new TopicCopyInfo();
                        // The message number is not trimmed, so " 12" and "12" become separate
                        // keys.
                        topicCopyInfo.MessageNumber = columns[0];
                        // Non-numeric text makes Convert.ToInt32 throw, which also empties the
                        // result.
                        topicCopyInfo.StartByte = Convert.ToInt32(columns[1].Trim());
                        topicCopyInfo.EndByte = Convert.ToInt32(columns[2].Trim());
                        topicCopyInfo.CircleCount = Convert.ToInt32(columns[3].Trim());
                        if (!copyInfosByMessage.Keys.Contains(topicCopyInfo.MessageNumber))
                        {
                            copyInfosByMessage.Add(topicCopyInfo.MessageNumber, new List<TopicCopyInfo>());
                        }
                        copyInfosByMessage[topicCopyInfo.MessageNumber].Add(topicCopyInfo);
                    } 
                }
                foreach (var messageNumber in copyInfosByMessage.Keys)
                {
                    // OrderBy is stable. Records with StartByte 8, 0 and 4 come out as 0, 4, 8,
                    // and ties keep their file order.
                    List<TopicCopyInfo> sortList = copyInfosByMessage[messageNumber].OrderBy(x => x.StartByte).ToList();
                    sortedCopyInfos.Add(messageNumber, sortList);
                }
            }
            catch (Exception ex)
            { }
            return sortedCopyInfos;
        }

        //读Topic
        public static TopicCsvFileInfo LoadTopicInfo(string fileName)
        {
            TopicCsvFileInfo topicCsvFileInfo = new TopicCsvFileInfo();
            List<TopicContrastInfo> topicContrastInfos = new List<TopicContrastInfo>();
            using StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read), Encoding.GetEncoding("GB2312"));
            string line = "";

            bool isFirst = true;
            while ((line = reader.ReadLine()) != null)
            {
                if (isFirst) { isFirst = false; continue; }
                string[] columns = line.Split(',');
                // The first column holds names separated by spaces. Empty pieces from doubled
                // spaces are skipped, and the first name is the group key.
                string[] topicNames = columns[0].Trim().Split(' ');
                foreach (var topic in topicNames)
                {
                    if (topic.Trim() != "")
                    {
                        TopicContrastInfo topicContrastInfo = new TopicContrastInfo();
                        topicContrastInfo.DDSTopicName = topic.Trim();
                        topicContrastInfo.MessageNumber = columns[1];
                        topicContrastInfos.Add(topicContrastInfo);
                        // A group list is created only when its first name has no list yet, so a
                        // later row with the same first name extends the existing list.
                        if (topic == topicNames.FirstOrDefault() && !topicCsvFileInfo.topicName2topicNamesDic.Keys.Contains(topicContrastInfo.DDSTopicName))
                        {
                            topicCsvFileInfo.topicName2topicNamesDic[topicContrastInfo.DDSTopicName] = new List<string>();
                        }

                        // Each name appears once in its first name's list. For example, "P1-A_x
                        // P1-B_y" gives P1-A_x → [P1-A_x, P1-B_y].
                        if (!topicCsvFileInfo.topicName2topicNamesDic[topicNames.FirstOrDefault()].Contains(topicContrastInfo.DDSTopicName))
                        {
                            topicCsvFileInfo.topicName2topicNamesDic[topicNames.FirstOrDefault()].Add(topicContrastInfo.DDSTopicName);
                        }
                        // Text before the first '-' is the plane number, and text between it and
                        // the first '_' is the device. For example, "P1-Radar_X" gives "P1" and
                        // "Radar". Both marks must come after the first character, and the first
                        // plane number seen for a device wins.
                        int planeIndex = topicContrastInfo.DDSTopicName.IndexOf("-");
                        int deviceIndex = topicContrastInfo.DDSTopicName.IndexOf("_");
                        if (planeIndex > 0 && deviceIndex > 0)
                        {
                            string planeNo = topicContrastInfo.DDSTopicName.Substring(0, planeIndex);
                            string device = topicContrastInfo.DDSTopicName.Substring(planeIndex + 1, deviceIndex - planeIndex - 1);
                            if (!topicCsvFileInfo.DeviceName2DeviceNumberDic.Keys.Contains(device)) topicCsvFileInfo.DeviceName2DeviceNumberDic[device] = planeNo;
                        }
                    }
                }
            }

            // When a topic name repeats, it keeps the message number of its first occurrence.
            Dictionary<string, string> messageNumbers = new Dictionary<string, string>();
            foreach (var contrastInfo in topicContrastInfos)
            {
                if (!messageNumbers.Keys.Contains(contrastInfo.DDSTopicName))
                {
                    messageNumbers.Add(contrastInfo.DDSTopicName, contrastInfo.MessageNumber);
                }
            }

            topicCsvFileInfo.topicName2messageNumberDic = messageNumbers;
            return topicCsvFileInfo;
        }

        //读Topic SignalInfo
        public static List<TopicData> LoadTopic_SignalInfo(string fileName)
        {

            List<TopicData> topicDatas = new List<TopicData>();
            try
            {
                using StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read), Encoding.GetEncoding("GB2312"));
                string line = "";
                bool isFirst = true;
                while ((line = reader.ReadLine()) != null)
                {
                    if (isFirst) { isFirst = false; continue; }
                    // Fields are not trimmed or checked. A blank line or a row with fewer than
                    // seven columns throws, and the catch logs the error and returns the rows read
                    // before it.
                    string[] columns = line.Split(',');
                    TopicData topicData = new TopicData();
                    topicData.DataType = columns[0];//数据类型
                    topicData.SingnalName = columns[1];//信号名
                    topicData.TopicName = columns[2];
                    topicData.SingnalInStruct = columns[3];
                    // Columns 4 and 5 are not read.
                    topicData.SameIdx = columns[6];
                    topicDatas.Add(topicData);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.ToString() ?? "", true);
                return topicDatas;
            }
            return topicDatas;
        }
    }
}
