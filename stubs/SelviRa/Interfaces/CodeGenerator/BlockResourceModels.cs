// 替身：SelviRa 宿主 SDK 的 SelviRa.Interfaces.CodeGenerator 中的块模型：资源服务交给代码生成器的一个块，以及各种结构块。
using System.Collections.Generic;

namespace SelviRa.Interfaces.CodeGenerator
{
    /// <summary>
    /// 一个块的代码
    /// </summary>
    public class BlockResourceModel
    {
        public BlockResourceModel(string guid, string name, string code = null)
        {
            Guid = guid;
            Name = name;
            CodeSnippet = code;
        }

        public string Guid { get; set; }

        public string Name { get; set; }

        public string CodeSnippet { get; set; }
    }

    /// <summary>
    /// while True: 循环，子块为循环体
    /// </summary>
    public class WhileLoopBlockResourceModel : BlockResourceModel
    {
        public WhileLoopBlockResourceModel(string guid, string name) : base(guid, name)
        {
        }
    }

    /// <summary>
    /// 嵌套体
    /// </summary>
    public class NestBlockResourceModel : BlockResourceModel
    {
        public NestBlockResourceModel(string guid, string name) : base(guid, name)
        {
        }
    }

    /// <summary>
    /// break
    /// </summary>
    public class BreakBlockResourceModel : BlockResourceModel
    {
        public BreakBlockResourceModel(string guid, string name) : base(guid, name, "break")
        {
        }
    }

    /// <summary>
    /// continue
    /// </summary>
    public class ContinueBlockResourceModel : BlockResourceModel
    {
        public ContinueBlockResourceModel(string guid, string name) : base(guid, name, "continue")
        {
        }
    }

    /// <summary>
    /// if 条件: 两个分支
    /// </summary>
    public class DecisionBlockResourceModel : BlockResourceModel
    {
        public DecisionBlockResourceModel(string guid, string name) : base(guid, name)
        {
        }

        public string Condition { get; set; }
    }

    /// <summary>
    /// for 元素 in 集合:
    /// </summary>
    public class ForLoopBlockResourceModel : BlockResourceModel
    {
        public ForLoopBlockResourceModel(string guid, string name, string itemsSourceGuid, string itemGuid) : base(guid, name)
        {
            ItemsSourceGuid = itemsSourceGuid;
            ItemGuid = itemGuid;
        }

        public string ItemsSourceGuid { get; }

        public string ItemGuid { get; }
    }

    /// <summary>
    /// def 函数(参数…): 返回值
    /// </summary>
    public class FunctionBlockResourceModel : BlockResourceModel
    {
        public FunctionBlockResourceModel(string guid, string name, string code) : base(guid, name, code)
        {
        }

        public List<string> ParamenterGuids { get; set; } = new List<string>();

        public string ReturnVarGuid { get; set; }
    }

    /// <summary>
    /// 事件块：注册代码，以及事件发生时运行的逻辑
    /// </summary>
    public class EventBlockResourceModel : BlockResourceModel
    {
        public EventBlockResourceModel(string guid, string name, string registCode = null, string logicCode = null) : base(guid, name, logicCode)
        {
            RegistCode = registCode;
        }

        public string RegistCode { get; }
    }
}
