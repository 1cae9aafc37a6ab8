/*
 * Export data for a command: the chosen command index plus the parent controller's guid.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.BrivaTia.Models.ExportModel
{
    public class BOBCommandsModel : ElementModel
    {
        public int SelectCammandIndex { get; set; }
        public string fatherGuid { get; set; }
    }
}
