using SelviRa.Model.ExportModel;

namespace SelviRa.ModelControllerComponents.Models.ExportModel
{
    /// <summary>
    /// 模型控制器导出模型
    /// </summary>
    public class ModelControllerModel : ElementModel
    {
        /// <summary>
        /// Ip地址
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// Ip端口
        /// </summary>
        public int Port { get; set; }
    }
}
