using SelviRa.Model.ExportModel;

namespace SelviRa.ModelControllerComponents.Models.ExportModel
{
    /// <summary>
    /// 获取模型变量导出模型
    /// </summary>
    public class ModelVariableGetModel : ElementModel
    {
        /// <summary>
        /// 选中的模型变量GUID
        /// </summary>
        public string SelectedVariableGuid { get; set; }

        /// <summary>
        /// 设置什么变量（变量GUID）
        /// </summary>
        public string SetVariable { get; set; }
    }
}
