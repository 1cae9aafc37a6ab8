// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.VariableModel：代码生成器与设计器所知的变量与结构体。
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;

namespace SelviRa.Model.InnerModel.VariableModel
{
    /// <summary>
    /// 一个变量；结构体类型的变量由 ObjectDefineGuid 指向其结构体定义
    /// </summary>
    public class VariableInfoModel : InfoObject
    {
        public string VariableName { get; set; }

        public string VariableValue { get; set; }

        public VariableType VariableType { get; set; }

        /// <summary>
        /// 数组元素的类型
        /// </summary>
        public VariableType ArrayItemType { get; set; }

        public string ObjectDefineGuid { get; set; }

        /// <summary>
        /// 结构体类型变量的成员初值
        /// </summary>
        public ObservableCollection<StructureInfoModel> ObjectValues { get; set; } = new ObservableCollection<StructureInfoModel>();

        public ComponentRegion Region { get; set; }

        public VariableSourceEnum VariableSource { get; set; }

        public string FatherId { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// 一个结构体定义
    /// </summary>
    public class StructureInfoModel
    {
        public string Guid { get; set; }

        /// <summary>
        /// 作为某变量的成员初值时，该变量的 Guid
        /// </summary>
        public string InstanceGuid { get; set; }

        public string StructureName { get; set; }

        public ComponentRegion Region { get; set; }

        public VariableSourceEnum VariableSource { get; set; }

        public string FatherId { get; set; }

        public string Description { get; set; }

        public List<VariableInfoModel> MemberDefines { get; set; } = new List<VariableInfoModel>();
    }
}
