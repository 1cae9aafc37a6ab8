using SelviRa.Model.ExportModel;

namespace SelviRa.ModelControllerComponents.Models.ExportModel
{
    /// <summary>
    /// 设置模型变量导出模型
    /// </summary>
    public class ModelVariableSetModel : ElementModel
    {
        /// <summary>
        /// 选中的模型变量GUID
        /// </summary>
        public string SelectedVariableGuid { get; set; }

        /// <summary>
        /// 传入变量资源（写入模型变量的值）
        /// </summary>
        public string UpdateValue { get; set; }
    }
}
