/*
 * Holds a compare element's settings: guids for the input value, the list of comparable values and
 * the result, plus topic data, messages of the MsgDataInfo type that LoadIcdFromXml builds, and a
 * per-input topic lookup.
 */
using SelviRa.SelveZa.Helper;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using Prism.Regions;
using System.Collections.Generic;

namespace SelviRa.SelveZa.Models.ExportModel
{
    public class CompareDataModel : ElementModel
    {
        /// <summary>
        /// 输入量的Guid
        /// </summary>
        public string InputVarGuid { get; set; }
        /// <summary>
        /// 可比数据List的Guid
        /// </summary>
        public string ListVarGuid { get; set; }
        /// <summary>
        /// 可比较后的结果Guid
        /// </summary>
        public string ResultVarGuid { get; set; }
        public List<TopicData> topicDatas { get; set; }

        public List<MsgDataInfo> msgDataInfos { get; set; }
        /// <summary>
        /// 每个输入量对应的ddstopic与字节信息
        /// </summary>
        public Dictionary<string, string> TopicDic { get; set; }
    }
}
