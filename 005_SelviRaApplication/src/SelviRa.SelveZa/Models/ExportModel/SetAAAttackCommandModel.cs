using SelviRa.Model.ExportModel;

namespace SelviRa.SelveZa.Models.ExportModel
{
    /// <summary>
    /// Target values are strings with no initializer, so each stays null until set and must be
    /// parsed by whoever reads it.
    /// </summary>
    public class SetAAAttackCommandModel : ElementModel
    {
        /// <summary>
        /// 位置名称列表所在的varGuid
        /// </summary>
        public string TargetGuid { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public string TargetLon { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string TargetLat { get; set; }
        /// <summary>
        /// 高度
        /// </summary>
        public string TargetAlt { get; set; }
        /// <summary>
        /// 航向角
        /// </summary>
        public string TargetHeading { get; set; }
        /// <summary>
        /// 速度
        /// </summary>
        public string TargetSpeed { get; set; }
    }
}
