/*
 * Serializable settings of a bytes-modify block: the target variable, the value to write, the
 * offset and length as integer text, and the partial-modify flag.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.BytesComponents.Models.ExportModel
{
    public class BytesModifyModel : ElementModel
    {

        public string InputVar { get; set; }

        /// <summary>
        /// 需要修改的值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 偏移量
        /// </summary>
        public string offset { get; set; }

        public string len { get; set; }

        public bool isPartModify { get; set; }
    }
}
