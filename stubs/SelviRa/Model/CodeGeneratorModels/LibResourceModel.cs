// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.CodeGeneratorModels：生成的脚本所依赖的库。
using SelviRa.Model.Enums;

namespace SelviRa.Model.CodeGeneratorModels
{
    public class LibResourceModel
    {
        public LibResourceModel(LibTypeEnum libType, string name, ImportTypeEnum importType = ImportTypeEnum.Import, string assemblyName = null, string alias = null)
        {
            LibType = libType;
            Name = name;
            ImportType = importType;
            AssemblyName = assemblyName;
            Alias = alias;
        }

        public LibTypeEnum LibType { get; set; }

        /// <summary>
        /// 模块名
        /// </summary>
        public string Name { get; set; }

        public ImportTypeEnum ImportType { get; set; }

        /// <summary>
        /// 随组件包发布的模块所在的组件包
        /// </summary>
        public string AssemblyName { get; set; }

        /// <summary>
        /// 导入后的别名
        /// </summary>
        public string Alias { get; set; }
    }

    public abstract class LibResource
    {
        protected LibResource(LibResourceModel model)
        {
            Model = model;
        }

        public LibResourceModel Model { get; }

        /// <summary>
        /// 脚本开头的导入语句
        /// </summary>
        public abstract string GetImportCode();
    }

    public class PythonLibResource : LibResource
    {
        public PythonLibResource(LibResourceModel model) : base(model)
        {
        }

        public override string GetImportCode()
        {
            return Model.ImportType == ImportTypeEnum.ImportAs && !string.IsNullOrEmpty(Model.Alias)
                ? $"import {Model.Name} as {Model.Alias}"
                : $"import {Model.Name}";
        }
    }
}
