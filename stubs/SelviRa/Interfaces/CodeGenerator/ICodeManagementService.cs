// 替身：SelviRa 宿主 SDK 的 SelviRa.Interfaces.CodeGenerator：代码生成器交给各组件资源服务的代码管理服务，及块的代码模型。
namespace SelviRa.Interfaces.CodeGenerator
{
    public interface ICodeManagementService
    {
        /// <summary>
        /// 变量在脚本中的名称
        /// </summary>
        string GetVarName(string guid);

        /// <summary>
        /// 把代码的每一行缩进 level 级
        /// </summary>
        string Indent(string code, int level = 1);
    }

    /// <summary>
    /// 一个块的代码
    /// </summary>
    public class BlockResourceModel
    {
        public BlockResourceModel(string guid, string name, string code = null)
        {
            Guid = guid;
            Name = name;
            Code = code;
        }

        public string Guid { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }
    }
}
