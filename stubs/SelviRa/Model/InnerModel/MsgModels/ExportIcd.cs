// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.MsgModels.ExportIcd：1553 控制器导出的 ICD 文件（按调用处写成）。
using System.Collections.Generic;

namespace SelviRa.Model.InnerModel.MsgModels
{
    /// <summary>
    /// 1553控制器导出的ICD（*.1553 文件的内容）
    /// </summary>
    public class ExportIcd
    {
        /// <summary>
        /// ICD
        /// </summary>
        public IcdModel Icd { get; set; } = new IcdModel();

        /// <summary>
        /// ICD：消息列表
        /// </summary>
        public class IcdModel
        {
            /// <summary>
            /// 消息列表
            /// </summary>
            public List<Arinc289Msgs> Arinc289Msgs { get; set; } = new List<Arinc289Msgs>();
        }
    }
}
