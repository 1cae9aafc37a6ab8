using System.Collections.Generic;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.DranoLix.ViewModels;

namespace SelviRa.DranoLix.Models.ExportModel
{
    /// <summary>
    /// Both collections start null and are set independently. Nothing here ensures that each name
    /// in SeleteTopicNameList has a key in TopicsBlockCodeDic, so readers must handle null and
    /// missing keys.
    /// </summary>
    public class GarnoNexStartModel: ElementModel
    {
        /// <summary>
        /// Garnonex 专用解析配置
        /// </summary>
        public GarnoNexAnalysisorConfig GarnoNexAnalysisorConfig { get; set; }

        /// <summary>
        /// 选中的话题名集合
        /// </summary>
        public List<string> SeleteTopicNameList { get; set; }

        /// <summary>
        /// 话题名对应的YAMl字符串
        /// </summary>
        public Dictionary<string, string> TopicsBlockCodeDic { get; set; }

        /// <summary>
        /// Set IP
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 用于判断是否进行DDS转换Garnonex
        /// </summary>
        public int ConvertCurrentType { get; set; }
        /// <summary>
        /// 填入Garnonex组件guid
        /// </summary>
        public string fatherGuid { get; set; }
    }
}
