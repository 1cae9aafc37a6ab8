// 替身：SelviRa 宿主代码生成器的代码管理服务（ICodeManagementService 的实现）：变量名取自交给它的变量，缩进按行进行。
using System.Collections.Generic;
using System.Linq;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.CodeGenerator.Core
{
    public class CodeManagementService : ICodeManagementService
    {
        private readonly List<VariableInfoModel> variables;

        public CodeManagementService(IEnumerable<VariableInfoModel> variables)
        {
            this.variables = variables.ToList();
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
            var tab = string.Concat(Enumerable.Repeat(CodeSnippetSpaceStringHelper.tabSig, level));
            var lines = code.Replace("\r\n", "\n").Split('\n').Select(line => line.Length == 0 ? line : tab + line);
            return string.Join("\r\n", lines);
        }
    }
}
