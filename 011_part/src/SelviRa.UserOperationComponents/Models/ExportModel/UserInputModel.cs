/*
 * Extends ElementModel with input variable entries and tip settings, and only stores values.
 */
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using System.Collections.Generic;

namespace SelviRa.UserOperationComponents.Models.ExportModel
{
    public class UserInputModel : ElementModel
    {
        /// <summary>
        /// Starts null, so callers must assign a list before adding entries.
        /// </summary>
        public List<InputVariableInfo> InputVariableInfos { get; set; }

        public string TipContent { get; set; }
        public string TipContext { get; set; }
        public int TipRunMode { get; set; }
    }
}
