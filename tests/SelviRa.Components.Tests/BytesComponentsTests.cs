/*
 * BytesCopy and BytesModify are checked for the exact Python they generate, for the import they
 * depend on and for their module registration. The import check creates each view model without
 * running its constructor and asks it for its resource services. The alias in the import and the
 * alias in the generated call must stay the same name.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using SelviRa.BytesComponents;
using SelviRa.BytesComponents.ViewModels;
using SelviRa.Interfaces;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class BytesComponentsTests
    {
        [Fact]
        public void BytesCopy_CopiesFromInputAndPutsItIntoOutputAtTargetOffset()
        {
            // Traced: data[offset 2, len 4] goes to TmpVar; because TagetOffset is 1, a part with
            // at least one item keeps part[0:1] followed by TmpVar, otherwise part is replaced by
            // TmpVar.
            var service = new BytesCopy.ResourceService(Host.Element(("Guid", "e1"), ("Name", "复制"), ("InputVar", "v1"), ("OutputVariableGuid", "v2"),
                ("offset", "2"), ("len", "4"), ("TagetOffset", "1")));
            var code = Host.Code(("v1", "data"), ("v2", "part"));

            var expected = "TmpVar=WINDHOVER_BytesOperate.BytesCopy(data,2,4)\r\nif(len(part)>=1):\r\n    ReplacedVar= part[1:len(part)]\r\n"
                + "    part=part[0:1]+TmpVar\r\nelse:\r\n    part=TmpVar\r\n";
            Assert.Equal(expected, service.GetLogicCodeSnippet(code));
            var block = service.GetBlockResourceModel(code);
            // The expected block is built with the code service's own Indent at level 1, which
            // ties the block format to that helper.
            Assert.Equal(("e1", "复制", code.Indent(expected, 1)), (block.Guid, block.Name, block.CodeSnippet));
            Assert.Equal("", service.GetImportCodeSnippet(code));
            // With none of the copy settings and no code service, CodeSnippet is null.
            Assert.Null(new BytesCopy.ResourceService(Host.Element(("Guid", "e1"), ("Name", "复制"))).GetBlockResourceModel(null).CodeSnippet);
        }

        [Fact]
        public void BytesModify_WritesValueIntoTheVariableWholeOrInPart()
        {
            var service = new BytesModify.ResourceService(Host.Element(("Guid", "e2"), ("Name", "修改"), ("InputVar", "v1"), ("Value", "01 02"),
                ("offset", "3"), ("len", "2"), ("isPartModify", true)));
            var code = Host.Code(("v1", "data"));

            // isPartModify true is written as the Python literal True, and Value is quoted as the
            // string '01 02'; the result is assigned back to the input variable data.
            Assert.Equal("data=WINDHOVER_BytesOperate.BytesModify(data,True,3,2,'01 02')", service.GetLogicCodeSnippet(code));
            Assert.Equal("    data=WINDHOVER_BytesOperate.BytesModify(data,True,3,2,'01 02')", service.GetBlockResourceModel(code).CodeSnippet);
        }

        [Theory]
        [InlineData(typeof(BytesCopy))]
        [InlineData(typeof(BytesModify))]
        public void GetCodeResourceServices_ImportsBytesOperateUnderTheAliasTheCodeCalls(Type componentType)
        {
            // 视图模型的构造函数要载入 WPF 模板，这里不运行构造函数，只调用 GetCodeResourceServices
            var component = (SelviRa.Toolkit.ViewMdoels.InvokableBase)RuntimeHelpers.GetUninitializedObject(componentType);
            // No constructor ran, so AssemblyName is set by hand; it is expected to reach the
            // library model's AssemblyName.
            component.AssemblyName = "BytesAssembly";
            // The element carries the keys read by both components, so one element serves both
            // rows of the theory.
            var element = Host.Element(("InputVar", "v1"), ("OutputVariableGuid", "v1"), ("Value", "1"), ("offset", "0"), ("len", "1"), ("TagetOffset", "0"));

            var service = Assert.IsAssignableFrom<IPyCodeResourceService>(Assert.Single(component.GetCodeResourceServices(element)));
            var lib = Assert.Single(service.DependentLibs);
            Assert.Equal(("import BytesOperate as WINDHOVER_BytesOperate", "BytesAssembly"), (lib.GetImportCode(), lib.Model.AssemblyName));
            // Split('=')[1] takes the right side of the first assignment, whether TmpVar= for copy
            // or data= for modify, and that side must begin with the imported alias.
            Assert.StartsWith(lib.Model.Alias + ".", service.GetLogicCodeSnippet(Host.Code(("v1", "data"))).Split('=')[1]);
        }

        [Fact]
        public void Module_RegistersBothComponentsFromAssemblyJson()
        {
            var components = Host.Register(new BytesComponentsModule(), "BytesAssembly");

            Assert.Equal(new[] { "BytesCopy", "BytesModify" }, components.Select(c => c.Name));
            Assert.All(components, c => Assert.Null(c.FatherController));
            // Type.GetType is called without throwing, so a wrong class name gives null and fails
            // the comparison.
            Assert.Equal(new[] { typeof(BytesCopy), typeof(BytesModify) }, components.Select(c => Type.GetType(c.ClassName)));
        }
    }
}
