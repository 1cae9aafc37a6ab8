/*
 * Extends ElementModel with tip content, tip context and an integer run mode, and only stores
 * values.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.UserOperationComponents.Models.ExportModel
{
    public class UserTipsModel : ElementModel
    {
        public string TipContent { get; set; }
        public string TipContext { get; set; }
        public int TipRunMode { get; set; }
    }
}
