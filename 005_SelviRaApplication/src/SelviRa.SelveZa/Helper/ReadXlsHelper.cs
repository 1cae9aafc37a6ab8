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
            Dictionary<string, List<TopicCopyInfo>> dic = new Dictionary<string, List<TopicCopyInfo>>();
            Dictionary<string, List<TopicCopyInfo>> dic_sort = new Dictionary<string, List<TopicCopyInfo>>();
            try {
                using StreamReader sr = new StreamReader(new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read), Encoding.GetEncoding("GB2312"));
                string str = "";
                bool isFirst = true;
                while ((str = sr.ReadLine()) != null)
                {
                    if (isFirst) { isFirst = false; continue; }
                    string[] strs = str.Split(',');
                    if (strs.All(x => x.Trim() != ""))
                    {
                        TopicCopyInfo topicCopyInfo = new TopicCopyInfo();
                        topicCopyInfo.MessageNumber = strs[0];
                        topicCopyInfo.StartByte = Convert.ToInt32(strs[1].Trim());
                        topicCopyInfo.EndByte = Convert.ToInt32(strs[2].Trim());
                        topicCopyInfo.CircleCount = Convert.ToInt32(strs[3].Trim());
                        if (!dic.Keys.Contains(topicCopyInfo.MessageNumber))
                        {
                            dic.Add(topicCopyInfo.MessageNumber, new List<TopicCopyInfo>());
                        }
                        dic[topicCopyInfo.MessageNumber].Add(topicCopyInfo);
                    } 
                }
                foreach (var messageNumber in dic.Keys)
                {
                    List<TopicCopyInfo> sortList = dic[messageNumber].OrderBy(x => x.StartByte).ToList();
                    dic_sort.Add(messageNumber, sortList);
                }
            }
            catch (Exception ex)
            { }
            return dic_sort;
        }

        //读Topic
        public static TopicCsvFileInfo LoadTopicInfo(string fileName)
        {
            TopicCsvFileInfo topicCsvFileInfo = new TopicCsvFileInfo();
            List<TopicContrastInfo> lst_TopicContrastInfo = new List<TopicContrastInfo>();
            using StreamReader sr = new StreamReader(new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read), Encoding.GetEncoding("GB2312"));
            string str = "";

            bool isFirst = true;
            while ((str = sr.ReadLine()) != null)
            {
                if (isFirst) { isFirst = false; continue; }
                string[] strs = str.Split(',');
                string[] topins = strs[0].Trim().Split(' ');
                foreach (var topic in topins)
                {
                    if (topic.Trim() != "")
                    {
                        TopicContrastInfo topicContrastInfo = new TopicContrastInfo();
                        topicContrastInfo.DDSTopicName = topic.Trim();
                        topicContrastInfo.MessageNumber = strs[1];
                        lst_TopicContrastInfo.Add(topicContrastInfo);
                        if (topic == topins.FirstOrDefault() && !topicCsvFileInfo.topicName2topicNamesDic.Keys.Contains(topicContrastInfo.DDSTopicName))
                        {
                            topicCsvFileInfo.topicName2topicNamesDic[topicContrastInfo.DDSTopicName] = new List<string>();
                        }

                        if (!topicCsvFileInfo.topicName2topicNamesDic[topins.FirstOrDefault()].Contains(topicContrastInfo.DDSTopicName))
                        {
                            topicCsvFileInfo.topicName2topicNamesDic[topins.FirstOrDefault()].Add(topicContrastInfo.DDSTopicName);
                        }
                        int planeIndex = topicContrastInfo.DDSTopicName.IndexOf("-");
                        int deveiceIndex = topicContrastInfo.DDSTopicName.IndexOf("_");
                        if (planeIndex > 0 && deveiceIndex > 0)
                        {
                            string planeNo = topicContrastInfo.DDSTopicName.Substring(0, planeIndex);
                            string deveice = topicContrastInfo.DDSTopicName.Substring(planeIndex + 1, deveiceIndex - planeIndex - 1);
                            if (!topicCsvFileInfo.DeviceName2DeviceNumberDic.Keys.Contains(deveice)) topicCsvFileInfo.DeviceName2DeviceNumberDic[deveice] = planeNo;
                        }
                    }
                }
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (var topic_ in lst_TopicContrastInfo)
            {
                if (!dic.Keys.Contains(topic_.DDSTopicName))
                {
                    dic.Add(topic_.DDSTopicName, topic_.MessageNumber);
                }
            }

            topicCsvFileInfo.topicName2messageNumberDic = dic;
            return topicCsvFileInfo;
        }

        //读Topic SignalInfo
        public static List<TopicData> LoadTopic_SignalInfo(string fileName)
        {

            List<TopicData> lst = new List<TopicData>();
            try
            {
                using StreamReader sr = new StreamReader(new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read), Encoding.GetEncoding("GB2312"));
                string str = "";
                bool isFirst = true;
                while ((str = sr.ReadLine()) != null)
                {
                    if (isFirst) { isFirst = false; continue; }
                    string[] strs = str.Split(',');
                    TopicData topicData = new TopicData();
                    topicData.DataType = strs[0];//数据类型
                    topicData.SingnalName = strs[1];//信号名
                    topicData.TopicName = strs[2];
                    topicData.SingnalInStruct = strs[3];
                    topicData.SameIdx = strs[6];
                    lst.Add(topicData);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.ToString() ?? "", true);
                return lst;
            }
            return lst;
        }
    }
}
