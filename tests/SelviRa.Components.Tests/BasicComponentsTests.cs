/*
 * Each basic component's ResourceService is built straight from an element model made of
 * name/value pairs, then asked for its logic snippet, block model, libraries and import code, and
 * the results are compared as exact Python text. In every checked case with a code service, the
 * block snippet is the logic snippet indented four spaces, and without one the block keeps only
 * Guid and Name. The structural components share one theory whose rows come from StructureBlocks.
 * The last test registers the whole module and checks the component names, their order and the
 * types their class names load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SelviRa.BasicComponents;
using SelviRa.BasicComponents.ViewModels;
using SelviRa.CodeGenerator.Core;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class BasicComponentsTests
    {
        [Fact]
        public void Sleep_SleepsGivenMillisecondsAndImportsTime()
        {
            // SleepTime is given as the string "500" and is emitted unchanged before "/ 1000.0",
            // so Python divides by a float and waits 0.5 seconds instead of doing integer
            // division.
            var service = new Sleep.ResourceService(Host.Element(("Guid", "e1"), ("Name", "暂停"), ("SleepTime", "500")));
            var code = Host.Code();

            Assert.Equal("time.sleep(500 / 1000.0)", service.GetLogicCodeSnippet(code));
            var block = service.GetBlockResourceModel(code);
            // The block snippet is the logic snippet shifted one level, four spaces, to sit inside
            // the generated function body.
            Assert.Equal(("e1", "暂停", "    time.sleep(500 / 1000.0)"), (block.Guid, block.Name, block.CodeSnippet));
            Assert.Equal("import time", service.DependentLibs.Single().GetImportCode());
            Assert.Equal("time", service.LibResourceModels.Single().Name);

            // 没有代码管理服务时只给出块本身
            block = service.GetBlockResourceModel(null);
            // The snippet is expected to be null here, not an empty string, so anything reading
            // CodeSnippet must allow null.
            Assert.Equal(("e1", "暂停", (string)null), (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void End_ExitsThroughRuntimeAndDeclinesLibsAndImports()
        {
            var service = new End.ResourceService(Host.Element(("Guid", "end1"), ("Name", "结束")));
            var code = Host.Code();

            // End quotes its own element Guid into the exit call, so 'end1' follows whatever Guid
            // the element carries.
            Assert.Equal("SelviRaRuntime.Exit('end1')", service.GetLogicCodeSnippet(code));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("end1", "结束", "    SelviRaRuntime.Exit('end1')"), (block.Guid, block.Name, block.CodeSnippet));
            // For End, both library members are expected to throw NotSupportedException rather
            // than return empty results; returning an empty list would fail these asserts.
            Assert.Throws<NotSupportedException>(() => service.DependentLibs);
            Assert.Throws<NotSupportedException>(() => service.GetImportCodeSnippet(code));
        }

        [Fact]
        public void ScriptCodeAndPythonCode_EmitTheirCodeVerbatimIndentedInBlock()
        {
            var data = Host.Element(("Guid", "c1"), ("Name", "代码"), ("CodeData", "a = 1\r\nif a:\r\n    print(a)"));
            var code = Host.Code();
            // One element feeds both services, so ScriptCode and PythonCode must turn CodeData
            // into identical output.
            foreach (var service in new IPyCodeResourceService[] { new ScriptCode.ResourceService(data), new PythonCode.ResourceService(data) })
            {
                Assert.Equal("a = 1\r\nif a:\r\n    print(a)", service.GetLogicCodeSnippet(code));
                var block = service.GetBlockResourceModel(code);
                // Every line gains four spaces, including one already indented, so "    print(a)"
                // becomes eight spaces; the \r\n endings are kept.
                Assert.Equal(("c1", "代码", "    a = 1\r\n    if a:\r\n        print(a)"), (block.Guid, block.Name, block.CodeSnippet));
            }
        }

        /// <summary>
        /// Each row gives a factory, the exact block type expected and the expected CodeSnippet:
        /// null for Loop and IfElse, the bare keyword for Interrupt and Continue.
        /// </summary>
        public static IEnumerable<object[]> StructureBlocks()
        {
            yield return new object[] { (Func<ElementModel, IPyCodeResourceService>)(e => new Loop.ResourceService(e)), typeof(WhileLoopBlockResourceModel), null };
            yield return new object[] { (Func<ElementModel, IPyCodeResourceService>)(e => new Interrupt.ResourceService(e)), typeof(BreakBlockResourceModel), "break" };
            yield return new object[] { (Func<ElementModel, IPyCodeResourceService>)(e => new Continue.ResourceService(e)), typeof(ContinueBlockResourceModel), "continue" };
            yield return new object[] { (Func<ElementModel, IPyCodeResourceService>)(e => new IfElse.ResourceService(e)), typeof(BlockResourceModel), null };
        }

        [Theory]
        [MemberData(nameof(StructureBlocks))]
        public void StructureBlock_CarriesElementGuidAndName(Func<ElementModel, IPyCodeResourceService> create, Type blockType, string blockCode)
        {
            var block = create(Host.Element(("Guid", "b1"), ("Name", "结构"))).GetBlockResourceModel(Host.Code());
            // The type is compared with Equal, not IsType, so a derived block type would fail;
            // IfElse must give plain BlockResourceModel.
            Assert.Equal(blockType, block.GetType());
            Assert.Equal(("b1", "结构", blockCode), (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void Decision_BlockCarriesConditionContent()
        {
            var service = new Decision.ResourceService(Host.Element(("Guid", "d1"), ("Name", "抉择"), ("ConditionContent", "x > 3")));

            var block = Assert.IsType<DecisionBlockResourceModel>(service.GetBlockResourceModel(Host.Code()));
            Assert.Equal(("d1", "抉择", "x > 3"), (block.Guid, block.Name, block.Condition));
            // The condition text passes unchanged into the block's Condition and into both
            // Condition and ExecutionCondition of the service.
            Assert.Equal(("x > 3", "x > 3"), (service.Condition, service.ExecutionCondition));
        }

        [Fact]
        public void Foreach_BlockLoopsItemOverArray()
        {
            var service = new Foreach.ResourceService(Host.Element(("Guid", "f1"), ("Name", "遍历"), ("ArrayGuid", "arr"), ("ItemGuid", "f1_0")));

            var block = Assert.IsType<ForLoopBlockResourceModel>(service.GetBlockResourceModel(Host.Code()));
            Assert.Equal(("f1", "遍历", "arr", "f1_0"), (block.Guid, block.Name, block.ItemsSourceGuid, block.ItemGuid));
            Assert.Equal(("arr", "f1_0"), (service.ItemsSourceGuid, service.ItemGuid));
        }

        [Fact]
        public void FunctionCall_AssignsCallResultAndNotifiesRuntime()
        {
            // JArray.Parse accepts the single-quoted JSON; each entry's Guid is resolved to a
            // variable name, so p1 and p2 become a and b in the call.
            var parameters = JArray.Parse("[{'Guid':'p1','Name':'a'},{'Guid':'p2','Name':'b'}]");
            var service = new FunctionCall.ResourceService(Host.Element(("Guid", "fc"), ("Name", "调用"), ("CorrelationFunctionGuid", "fn"),
                ("ParameterList", parameters), ("OutputGuid", "vout")));
            // The service is built by hand because the callee's name, "add" for Guid "fn", has to
            // come from the component info list passed last.
            var code = new CodeManagementService(Host.Variables(("p1", "a"), ("p2", "b"), ("vout", "result")), null,
                new[] { new ComponentInfoModel { Guid = "fn", Name = "add" } });

            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("fc", "调用"), (block.Guid, block.Name));
            // Traced: output Guid vout resolves to result, so the call is assigned to result and
            // the runtime is then told that 'vout' changed to that value.
            Assert.Equal("    result = add(a, b)\r\n    SelviRaRuntime.VariableModified('vout', result)", block.CodeSnippet);
            Assert.Equal(("fn", "vout"), (service.FuncCalledGuid, service.ReturnVarGuid));
            Assert.Equal(new[] { "p1", "p2" }, service.ArgumentGuids);
        }

        [Fact]
        public void Variable_DateTimeVariableImportsDatetime()
        {
            var service = new Variable.ResourceService(Host.Element(("Guid", "v1"), ("Name", "when"), ("VariableType", "DateTime")));

            // Assert.Single also fails if any further library appears for a DateTime variable.
            Assert.Equal("datetime", Assert.Single(service.LibResourceModels).Name);
            Assert.Equal("import datetime", Assert.Single(service.DependentLibs).GetImportCode());
        }

        [Fact]
        public void Module_RegistersEveryComponentFromAssemblyJson()
        {
            var components = Host.Register(new BasicComponentsModule(), "BasicAssembly");

            // The order is checked as well, so adding or reordering registered components changes
            // this list.
            Assert.Equal(new[] { "Start", "End", "Sleep", "ScriptCode", "PythonCode", "Loop", "Nesting", "Group", "TryCatch", "Decision",
                "VariableChangedDecision", "IfElse", "Switch", "Foreach", "Interrupt", "Continue", "Describe", "Variable", "StructureDefinition",
                "Function", "FunctionCall", "ChangeVariable" }, components.Select(c => c.Name));
            Assert.All(components, c =>
            {
                Assert.Null(c.FatherController);
                try
                {
                    // Both lookups pass throwOnError true, so a misspelled name throws
                    // TypeLoadException instead of two nulls comparing equal.
                    Assert.Equal(typeof(Sleep).Assembly.GetType("SelviRa.BasicComponents.ViewModels." + c.Name, true), Type.GetType(c.ClassName, true));
                }
                catch (FileNotFoundException e) when (e.FileName.StartsWith("Presentation"))
                {
                    // 类找到了，只是它以 WPF 类型（Color、Visibility …）为成员，这里没有 WPF 载入不了（类名错时抛出的是 TypeLoadException）
                }
            });
        }
    }
}
