/*
 * Exported data of the write component: base fields, output file path and source variable GUID.
 */
namespace SelviRa.FileOperationComponents.Models.ExportModel
{
    public class WriteGarnonexDataModel : Model.ExportModel.ElementModel
    {
        public string FilePath { get; set; }
        public string VariableGuid { get; set; }
    }
}
