/*
 * Export model that adds two string parameters, recvParameter and sendParameter, to ElementModel.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.DranoLix.Models.ExportModel
{
    public class GarnonexControllerModel: ElementModel
    {
         public string recvParameter { get; set; }

         public string sendParameter { get; set; }
    }
}
