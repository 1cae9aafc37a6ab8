using SelviRa.Model.ExportModel;

namespace SelviRa.SelveZa.Models.ExportModel
{
    /// <summary>
    /// Coordinates and heading are strings that stay null until set; NowReturnValue defaults to
    /// false.
    /// </summary>
    public class SetReturnCommandModel : ElementModel
    {
        /// <summary>
        /// 机场列表 列表关联的varGuid
        /// </summary>
        public string NowReturnGuid { get; set; }

        /// <summary>
        /// Typed as AirPorts, unlike the string-valued airport fields below.
        /// </summary>
        public AirPorts AirPortID { get; set; }
        /// <summary>
        /// 机场的Guid
        /// </summary>
        public string AirPortGuid { get; set; }
        /// <summary>
        /// 机场的经度
        /// </summary>
        public string AirPortLon { get; set; }
        /// <summary>
        /// 机场的纬度
        /// </summary>
        public string AirPortLat { get; set; }
        /// <summary>
        /// 机场的高度
        /// </summary>
        public string AirPortAlt { get; set; }
        /// <summary>
        /// 航迹方向
        /// </summary>
        public string TrackHeading { get; set; }
        /// <summary>
        /// 是否返航
        /// </summary>
        public bool NowReturnValue { get; set; }
    }
}
