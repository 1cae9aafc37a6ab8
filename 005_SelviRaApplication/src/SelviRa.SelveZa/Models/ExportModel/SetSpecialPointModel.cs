using SelviRa.Model.ExportModel;
using System;

namespace SelviRa.SelveZa.Models.ExportModel
{
    /// <summary>
    /// No property has an initializer. Strings stay null, SpecialType defaults to the SpecialTypes
    /// value for zero, and ArrivePoints is null until a collection is assigned, so callers must
    /// create it before adding points. Times, range and coordinates are strings, not parsed values.
    /// </summary>
    public class SetSpecialPointModel : ElementModel
    {
        /// <summary>
        /// 用来列表时截取数据
        /// </summary>
        public string VarGuid { get; set; }
        /// <summary>
        /// 接收类型特殊点
        /// </summary>
        public string InfoType { get; set; }
        /// <summary>
        /// 接收目标信息批号
        /// </summary>
        public string RecvId { get; set; }
        /// <summary>
        /// 接收时间
        /// </summary>
        public string Time1 { get; set; }
        /// <summary>
        /// 指令目标编批号
        /// </summary>

        public string MsgId { get; set; }
        /// <summary>
        /// 指令目标经度
        /// </summary>
        public string Lon { get; set; }
        /// <summary>
        /// 指令目标纬度
        /// </summary>
        public string Lat { get; set; }
        /// <summary>
        /// 指令下发时间
        /// </summary>
        public string Time2 { get; set; }
        /// <summary>
        /// 指令目标范围
        /// </summary>
        public string Range { get; set; }
        /// <summary>
        /// 特殊点类型
        /// </summary>
        public SpecialTypes SpecialType { get; set; }
        /// <summary>
        /// 起飞区机场经度
        /// </summary>
        public string AirportLon { get; set; }
        /// <summary>
        /// 起飞区机场纬度
        /// </summary>
        public string AirportLat { get; set; }
        /// <summary>
        /// 起飞区机场高度
        /// </summary>
        public string AirportAlt { get; set; }
        /// <summary>
        /// 到达点
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ArrivePoint> ArrivePoints { get; set; }
    }
}
