/*
 * Tests the user-operation components, whose resource services emit Python that fills a
 * SendMsgData dictionary and passes it to a SelviRaRuntime function. UserTips chooses the popup or
 * tips call by TipRunMode. UserInput adds one var dictionary per listed variable before calling
 * InputRequest. UserDecision emits no code but exposes its title and tips to the host through its
 * interfaces. Lines joins with CRLF to match the generated line endings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.UserOperationComponents;
using SelviRa.UserOperationComponents.ViewModels;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class UserOperationComponentsTests
    {
        /// <summary>
        /// Adds no trailing separator, so a final empty argument leaves the result ending in CRLF.
        /// </summary>
        private static string Lines(params string[] lines) => string.Join("\r\n", lines);

        [Theory]
        [InlineData(0, "PopupMsg")]
        [InlineData(1, "ShowTips")]
        public void UserTips_SendsTitleAndTextToThePopupOrTheTipsByRunMode(int runMode, string function)
        {
            // Following the InlineData pairs, TipRunMode 0 selects PopupMsg and 1 selects
            // ShowTips.
            var service = new UserTips.ResourceService(Host.Element(("Guid", "e1"), ("Name", "提示"), ("TipContext", "注意"), ("TipContent", "开始测试"), ("TipRunMode", runMode)));

            var block = service.GetBlockResourceModel(Host.Code());

            // Title takes TipContext and Tips takes TipContent. Block lines are indented four
            // spaces, and there is no trailing line break after the runtime call.
            Assert.Equal(("e1", "提示", Lines("    SendMsgData = {}", "    SendMsgData['Title']=\"注意\"", "    SendMsgData['Tips']=\"开始测试\"",
                $"    RecvMsgData=SelviRaRuntime.{function}(SendMsgData)")), (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void UserInput_AsksForEveryListedVariable()
        {
            var infos = new List<InputVariableInfo>
            {
                new InputVariableInfo { Id = 1, VariableGuid = "v1", VariableName = "speed", VariableType = 2, InputTip = "0-100" },
                new InputVariableInfo { Id = 2, VariableGuid = "v2", VariableName = "name", VariableType = 4, InputTip = "姓名" },
            };
            // Here TipRunMode 1 is emitted as StyleType=1 instead of choosing between functions.
            var service = new UserInput.ResourceService(Host.Element(("Guid", "e1"), ("Name", "输入"), ("InputVariableInfos", infos),
                ("TipContext", "请输入"), ("TipContent", "参数"), ("TipRunMode", 1)));

            var block = service.GetBlockResourceModel(Host.Code());

            // Variables appear in list order and Id is not emitted. VarType is written unquoted as
            // a number, and the Notes key has a space before its equals sign.
            Assert.Equal(("e1", "输入", Lines("    SendMsgData={}", "    Varproperties=[]",
                "    var={}", "    var['Guid']=\"v1\"", "    var['VarName']=\"speed\"", "    var['VarType']=2", "    var['Notes'] =\"0-100\"", "    Varproperties.append(var)",
                "    var={}", "    var['Guid']=\"v2\"", "    var['VarName']=\"name\"", "    var['VarType']=4", "    var['Notes'] =\"姓名\"", "    Varproperties.append(var)",
                "    SendMsgData['Title']=\"请输入\"", "    SendMsgData['StyleType']=1", "    SendMsgData['Tips']=\"参数\"", "    SendMsgData['Varproperties']=Varproperties",
                "    RecvMsgData=SelviRaRuntime.InputRequest(SendMsgData)")), (block.Guid, block.Name, block.CodeSnippet));
        }

        /// <summary>
        /// 提示与输入的文本写在 Python 的 "..." 中：引号、反斜杠与换行按 Python 的读法转义
        /// </summary>
        [Fact]
        public void UserTipsAndInput_EscapeTheirTextInPythonStrings()
        {
            // text holds quotes, a backslash, a CR and an LF. python is the verbatim form in which
            // each of these becomes a backslash escape, with doubled quotes standing for one
            // quote.
            const string text = "说\"停\"\\\r\n下一行", python = @"说\""停\""\\\r\n下一行";
            var tips = new UserTips.ResourceService(Host.Element(("TipContext", text), ("TipContent", text), ("TipRunMode", 0)));
            var infos = new List<InputVariableInfo> { new InputVariableInfo { VariableGuid = "v1", VariableName = text, VariableType = 4, InputTip = text } };
            var input = new UserInput.ResourceService(Host.Element(("InputVariableInfos", infos), ("TipContext", text), ("TipContent", text), ("TipRunMode", 1)));

            // StartsWith leaves the runtime call unchecked, and the empty last element requires
            // the Tips line to end in CRLF. There is no indentation, because GetLogicCodeSnippet
            // is called directly rather than through a block.
            Assert.StartsWith(Lines("SendMsgData = {}", $"SendMsgData['Title']=\"{python}\"", $"SendMsgData['Tips']=\"{python}\"", ""), tips.GetLogicCodeSnippet(Host.Code()));
            // The variable name and input tip are escaped as well as the dialog title and text.
            Assert.StartsWith(Lines("SendMsgData={}", "Varproperties=[]", "var={}", "var['Guid']=\"v1\"", $"var['VarName']=\"{python}\"", "var['VarType']=4",
                $"var['Notes'] =\"{python}\"", "Varproperties.append(var)", $"SendMsgData['Title']=\"{python}\"", "SendMsgData['StyleType']=1", $"SendMsgData['Tips']=\"{python}\"", ""),
                input.GetLogicCodeSnippet(Host.Code()));
        }

        [Fact]
        public void UserDecision_GivesTheHostABranchBlockWithTheExportedTitleAndHint()
        {
            // UserDecision 导出 Title = TipContext、HintInfo = TipContent
            var service = new UserDecision.ResourceService(Host.Element(("Guid", "e1"), ("Name", "抉择"), ("Title", "继续？"), ("HintInfo", "选择分支")));

            // This assignment compiles only because the service implements
            // IUserDecisionExecuteComponent; its Tips value comes from HintInfo.
            IUserDecisionExecuteComponent decision = service;
            // The cast selects the IGetUserDecisionBlockResourceModel method. The resulting block
            // carries only Guid and Name, with a null CodeSnippet.
            var block = ((IGetUserDecisionBlockResourceModel)service).GetBlockResourceModel(Host.Code());

            Assert.Equal(("继续？", "选择分支"), (decision.Title, decision.Tips));
            Assert.Equal(("e1", "抉择", (string)null), (block.Guid, block.Name, block.CodeSnippet));
            // Both the import snippet and the logic snippet are empty strings, not null.
            Assert.Equal(("", ""), (service.GetImportCodeSnippet(Host.Code()), service.GetLogicCodeSnippet(Host.Code())));
        }

        [Fact]
        public void Module_RegistersTipsInputAndDecisionFromAssemblyJson()
        {
            var components = Host.Register(new UserOperationComponentsModule(), "UserOperationAssembly");

            Assert.Equal(new[] { "UserTips", "UserInput", "UserDecision" }, components.Select(c => c.Name));
            Assert.All(components, c => Assert.Null(c.FatherController));
            // Registration order matches the type order: tips, input, then decision.
            Assert.Equal(new[] { typeof(UserTips), typeof(UserInput), typeof(UserDecision) }, components.Select(c => Type.GetType(c.ClassName)));
        }
    }
}
