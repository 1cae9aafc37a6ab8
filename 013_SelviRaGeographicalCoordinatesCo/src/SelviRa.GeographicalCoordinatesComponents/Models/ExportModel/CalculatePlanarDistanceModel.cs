/*
 * Exported data of the planar distance component: ExportProperties fills in the four coordinate
 * expressions and the output variable Guid, and ResourceService rebuilds this model to generate
 * code.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.GeographicalCoordinatesComponents.Models.ExportModel
{
    public class CalculatePlanarDistanceModel : ElementModel
    {
        public string Point1LonExpression { get; set; }
        public string Point1LatExpression { get; set; }
        public string Point2LonExpression { get; set; }
        public string Point2LatExpression { get; set; }
        public string OutpuVariableGuid { get; set; }
    }
}
