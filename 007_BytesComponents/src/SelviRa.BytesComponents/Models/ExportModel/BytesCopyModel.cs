/*
 * Serializable settings of a bytes-copy block: the source variable, the output variable guid, and
 * the offset, length and target offset, all kept as integer text.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.BytesComponents.Models.ExportModel
{
    public class BytesCopyModel : ElementModel
    {

        public string InputVar { get; set; }

        /// <summary>
        ///     输出变量guid
        /// </summary>
        public string OutputVariableGuid { get; set; }

        /// <summary>
        /// 偏移量
        /// </summary>
        public string offset { get; set; }

        public string len { get; set; }
        public string TagetOffset { get; set; }
    }
}
