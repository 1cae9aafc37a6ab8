/*
 * Extends ElementModel with two text properties, a title and a hint, and adds no logic.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.UserOperationComponents.Models.ExportModel
{
    public class UserDecisionModel : ElementModel
    {
        public string Title { get; set; }

        public string HintInfo { get; set; }
    }
}
