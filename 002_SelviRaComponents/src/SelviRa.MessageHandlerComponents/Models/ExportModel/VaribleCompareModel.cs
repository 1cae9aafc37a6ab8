using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using System.Collections.Generic;

namespace SelviRa.MessageHandlerComponents.Models.ExportModel
{
    /// <summary>
    /// 变量比较 输出模型
    /// </summary>
    public class VaribleCompareModel:ElementModel
    {
        /// <summary>
        /// 输出参数列表A默认编号
        /// </summary>
        public string InitialPositionValueA{get;set;}

        /// <summary>
        /// 输出参数列表B默认编号
        /// </summary>
        public string InitialPositionValueB { get; set; }

        /// <summary>
        /// 已选参数列表A GUID
        /// </summary>
        public string SelVariableListAGuid { get; set; }

        /// <summary>
        /// 已选参数列表B GUID
        /// </summary>
        public string SelVariableListBGuid { get; set; }

        /// <summary>
        /// 匹配结果 GUID
        /// </summary>
        public string MatchResultVariableGuid { get; set; }

        /// <summary>
        /// 匹配项集合 GUID
        /// </summary>
        public string MatchListVariableGuid { get; set; }

        /// <summary>
        /// 未匹配集合 GUID
        /// </summary>
        public string NoMatchListVariableGuid { get; set; }

        /// <summary>
        /// 参数列表A 的对象定义 GUID
        /// </summary>
        public string VariableListAObjectDefineGuid { get; set; }

        /// <summary>
        /// 参数列表B 的对象定义 GUID
        /// </summary>
        public string VariableListBObjectDefineGuid { get; set; }

        /// <summary>
        /// 文件存储地址（相对与当前组件位置）
        /// </summary>
        public string SaveStructguid { get; set; }
            
        /// <summary>
        /// 变量比较项集合
        /// </summary>
        public List<VariableContrastItem> VariableContrastItems { get; set; }

    }
}
