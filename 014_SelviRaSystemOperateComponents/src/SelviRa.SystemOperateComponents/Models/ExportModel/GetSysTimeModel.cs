/*
 * Holds the guid of the variable that receives the time when the component is exported.
 */
using SelviRa.Model.ExportModel;

namespace SelviRa.SystemOperateComponents.Models.ExportModel
{
    /// <summary>
    /// 获取时间
    /// </summary>
    public class GetSysTimeModel : ElementModel
    {
        public string OutputVariableGuid
        {
            get;set;
        }
    }
}
