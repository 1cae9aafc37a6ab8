using SelviRa.Model.ExportModel;

namespace SelviRa.DranoLix.Models.ExportModel
{
    /// <summary>
    /// Holds the same four properties as GarnoNexGetRealTimeDataModel. No defaults are set, so both
    /// guids stay null and ConvertCurrentType stays 0 until assigned.
    /// </summary>
    public class GarnoNexGetDataModel : ElementModel
    {
        /// <summary>
        /// 获取到的话题信息列表
        /// </summary>
        public string SourceMessageListVariableGuid { get; set; }

        /// <summary>
        /// 执行方式的返回值
        /// </summary>
        public string ResultGuid { get; set; }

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
