// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.VariableModel.VariableInfoModel：代码生成器所知的一个变量。
using SelviRa.Model.Enums;

namespace SelviRa.Model.InnerModel.VariableModel
{
    public class VariableInfoModel
    {
        public string Guid { get; set; }

        public string VariableName { get; set; }

        public string VariableValue { get; set; }

        public VariableType VariableType { get; set; }

        public ComponentRegion Region { get; set; }

        public VariableSourceEnum VariableSource { get; set; }

        public string FatherId { get; set; }

        public string Description { get; set; }
    }
}
