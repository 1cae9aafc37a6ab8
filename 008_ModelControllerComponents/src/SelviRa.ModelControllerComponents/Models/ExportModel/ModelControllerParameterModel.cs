namespace SelviRa.ModelControllerComponents.Models.ExportModel
{
    /// <summary>
    /// 模型控制器的默认参数（组件描述中 Parameter 的 JSON）
    /// </summary>
    public class ModelControllerParameterModel
    {
        /// <summary>
        /// 传入资源文件内容，不为空时创建资源文件
        /// </summary>
        public string FileText { get; set; }

        /// <summary>
        /// Ip地址
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// Ip端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 模型变量：ElementModel 列表的 JSON
        /// </summary>
        public string Parameter { get; set; }
    }
}
