// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers.CodeSnippetSpaceStringHelper：生成的 Python 代码的一级缩进。
namespace SelviRa.Core.Helpers
{
    public static class CodeSnippetSpaceStringHelper
    {
        public static string tabSig = "    ";
    }
}
