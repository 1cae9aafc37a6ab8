using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;

namespace SelviRa.MessageHandlerComponents.Models.ExportModel
{
    /// <summary>
    /// 报文解析组件
    /// </summary>
    public class IcdParseModel:ElementModel
    {
        /// <summary>
        ///  报文类型
        /// </summary>
        public MsgDataInfo MsgStruct { get; set; }


        /// <summary>
        ///  原始报文变量
        /// </summary>
        public string SourceVarGuid { get; set; }


        /// <summary>
        ///  解析后报文变量
        /// </summary>
        public string TargetVarGuid { get; set; }

    }
}
