// 替身：SelviRa 宿主代码生成器的代码管理服务（ICodeManagementService 的实现）：名称取自交给它的变量、结构体与函数，缩进按行进行，
// 弹窗、提示、输入与变量通知交给运行时模块 SelviRaRuntime。
using System.Collections.Generic;
using System.Linq;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.CodeGenerator.Core
{
    public class CodeManagementService : ICodeManagementService
    {
        private readonly List<VariableInfoModel> variables;
        private readonly List<StructureInfoModel> structures;
        private readonly List<ComponentInfoModel> functions;

        public CodeManagementService(IEnumerable<VariableInfoModel> variables, IEnumerable<StructureInfoModel> structures = null, IEnumerable<ComponentInfoModel> functions = null)
        {
            this.variables = variables.ToList();
            this.structures = structures?.ToList() ?? new List<StructureInfoModel>();
            this.functions = functions?.ToList() ?? new List<ComponentInfoModel>();
        }

        public string GetVarName(string guid)
        {
            return variables.FirstOrDefault(v => v.Guid == guid)?.VariableName;
        }

        public string Indent(string code, int level = 1)
        {
            if (code == null)
            {
                return null;
            }
            var tab = GetTabSig(level);
            var lines = code.Replace("\r\n", "\n").Split('\n').Select(line => line.Length == 0 ? line : tab + line);
            return string.Join("\r\n", lines);
        }

        public string GetTabSig(int level)
        {
            return string.Concat(Enumerable.Repeat(CodeSnippetSpaceStringHelper.tabSig, level));
        }

        public string GetFuncName(string guid)
        {
            return functions.FirstOrDefault(f => f.Guid == guid)?.Name;
        }

        public string GetExitCode(string guid)
        {
            return $"{CodeGeneratorCoreHelper.RuntimeModule}.Exit('{guid}')";
        }

        public List<VariableInfoModel> GetAllVariableInfoModels()
        {
            return variables;
        }

        public List<StructureInfoModel> GetAllStructureInfoModels()
        {
            return structures;
        }

        public string GetObjectClassName(string structGuid)
        {
            return structGuid.GetClassName();
        }

        public string GetIcdVarName(string msgGuid)
        {
            return GetVarName(msgGuid.GenIcdGuid()) ?? CodeGeneratorCoreHelper.GetIcdVarName(msgGuid);
        }

        public string GetIcdUnpackMethodName(string msgGuid)
        {
            return GetIcdVarName(msgGuid) + ".unpack";
        }

        public string GetSetValueCode(Dictionary<string, string> guidToValue)
        {
            return string.Join("\r\n", guidToValue.Select(kv =>
            {
                var name = GetVarName(kv.Key);
                return $"{name} = {kv.Value}\r\n{CodeGeneratorCoreHelper.GetVariableModifiedNotifyFuncCode(kv.Key, name)}";
            }));
        }

        public string GetPopupMsgFuncCode(string msgDictVar)
        {
            return $"{CodeGeneratorCoreHelper.RuntimeModule}.PopupMsg({msgDictVar})";
        }

        public string GetShowTipsFuncCode(string msgDictVar)
        {
            return $"{CodeGeneratorCoreHelper.RuntimeModule}.ShowTips({msgDictVar})";
        }

        public string GetInputRequestFuncCode(string msgDictVar)
        {
            return $"{CodeGeneratorCoreHelper.RuntimeModule}.InputRequest({msgDictVar})";
        }
    }
}
