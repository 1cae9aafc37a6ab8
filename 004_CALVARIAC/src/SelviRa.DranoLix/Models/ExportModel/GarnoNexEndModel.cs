/*
 * Export model that adds an integer conversion-type flag and the parent component's guid to
 * ElementModel.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.DranoLix.Models.ExportModel
{
    public class GarnoNexEndModel: ElementModel
    {
        /// <summary>
        /// 用于判断是否进行DDS转换Garnonex
        /// </summary>
        public int ConvertCurrentType { get; set; }

        public string fatherGuid { get; set; }
    }
}
