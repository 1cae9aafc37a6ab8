using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;

namespace SelviRa.MessageHandlerComponents.Models.ExportModel
{
    /// <summary>
    /// 报文编码组件
    /// </summary>
    public class IcdEncodeModel:ElementModel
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
        ///  编码报文变量
        /// </summary>
        public string EncodeVarGuid { get; set; }

    }
}
