// 替身：SelviRa 宿主 SDK 的 SelviRa.Interfaces.CodeGenerator：代码生成器交给各组件资源服务的代码管理服务。
using System.Collections.Generic;
using SelviRa.Model.InnerModel.VariableModel;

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

        /// <summary>
        /// level 级缩进的空白
        /// </summary>
        string GetTabSig(int level);

        /// <summary>
        /// 函数定义（按组件 Guid）在脚本中的函数名
        /// </summary>
        string GetFuncName(string guid);

        /// <summary>
        /// 结束组件的退出代码
        /// </summary>
        string GetExitCode(string guid);

        List<VariableInfoModel> GetAllVariableInfoModels();

        List<StructureInfoModel> GetAllStructureInfoModels();

        /// <summary>
        /// 结构体（按 Guid）在脚本中的类名
        /// </summary>
        string GetObjectClassName(string structGuid);

        /// <summary>
        /// 报文（按报文 Guid）的编解码对象的变量名
        /// </summary>
        string GetIcdVarName(string msgGuid);

        /// <summary>
        /// 报文（按报文 Guid）的解码方法
        /// </summary>
        string GetIcdUnpackMethodName(string msgGuid);

        /// <summary>
        /// 给变量（按 Guid）赋值并通知运行时
        /// </summary>
        string GetSetValueCode(Dictionary<string, string> guidToValue);

        /// <summary>
        /// 运行时弹窗，参数为消息字典变量，返回用户的回应
        /// </summary>
        string GetPopupMsgFuncCode(string msgDictVar);

        /// <summary>
        /// 运行时提示（不等待）
        /// </summary>
        string GetShowTipsFuncCode(string msgDictVar);

        /// <summary>
        /// 运行时请用户输入变量值
        /// </summary>
        string GetInputRequestFuncCode(string msgDictVar);
    }
}
