/*
 * Export data for a controller, adding its hardware type and hardware index to the base element
 * fields.
 */
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;

namespace SelviRa.BrivaTia.Models.ExportModel
{
    public class BOBControllerModel : ElementModel
    {
        public VectorHardwareType VectorHardwareType { get; set; }
        public HwIndex HwIndex { get; set; }
    }
}
