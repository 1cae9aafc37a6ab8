/*
 * Exported data of the read component: base fields, file path and target variable GUID.
 */
namespace SelviRa.FileOperationComponents.Models.ExportModel
{
    public class ReadGarnonexDataModel : Model.ExportModel.ElementModel
    {
        public string FilePath { get; set; }
        public string VariableGuid { get; set; }
    }
}
