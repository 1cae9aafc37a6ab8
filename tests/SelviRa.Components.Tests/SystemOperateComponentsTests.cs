/*
 * Checks the GetSysTime component. Its resource service writes one Python line that stores the
 * current time in milliseconds into the variable named by the element's OutputVariableGuid,
 * indents that line inside the block model, and declares the time import. The module registers it
 * under SystemOperateAssembly as a component with no parent controller.
 */
using System;
using System.Linq;
using SelviRa.SystemOperateComponents;
using SelviRa.SystemOperateComponents.Models.ExportModel;
using SelviRa.SystemOperateComponents.ViewModels;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class SystemOperateComponentsTests
    {
        [Fact]
        public void GetSysTime_AssignsMillisecondTimestampToOutputVariable()
        {
            var service = new GetSysTime.ResourceService(Host.Element(("Guid", "e1"), ("Name", "取时间"), ("OutputVariableGuid", "v1")));
            var code = Host.Code(("v1", "now"));

            // The bare snippet has no indentation, while the block copy in the next assertion
            // carries four leading spaces.
            Assert.Equal("now=(int(round(time.time() * 1000)))", service.GetLogicCodeSnippet(code));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e1", "取时间", "    now=(int(round(time.time() * 1000)))"), (block.Guid, block.Name, block.CodeSnippet));
            Assert.Equal("import time", service.DependentLibs.Single().GetImportCode());
        }

        [Fact]
        public void GetSysTime_ReadsTheTypedExportModel()
        {
            var model = new GetSysTimeModel { Guid = "e1", Name = "取时间", OutputVariableGuid = "v1" };
            // The typed GetSysTimeModel yields the same line as the generic element, so both
            // constructors read the same Guid, Name and OutputVariableGuid.
            Assert.Equal("now=(int(round(time.time() * 1000)))", new GetSysTime.ResourceService(model).GetLogicCodeSnippet(Host.Code(("v1", "now"))));
        }

        [Fact]
        public void GetSysTime_WithoutCodeManagerGivesBlockWithoutCode()
        {
            // With a null code manager the block keeps Guid and Name, but CodeSnippet is null
            // rather than an empty string.
            var block = new GetSysTime.ResourceService(Host.Element(("Guid", "e1"), ("Name", "取时间"))).GetBlockResourceModel(null);
            Assert.Equal(("e1", "取时间", (string)null), (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void Module_RegistersGetSysTimeFromAssemblyJson()
        {
            // Assert.Single fails unless exactly one component is registered.
            var component = Assert.Single(Host.Register(new SystemOperateComponentsModule(), "SystemOperateAssembly"));
            Assert.Equal("GetSysTime", component.Name);
            Assert.Null(component.FatherController);
            // Type.GetType returns null for a name it can't resolve, so this also proves ClassName
            // is loadable.
            Assert.Equal(typeof(GetSysTime), Type.GetType(component.ClassName));
        }
    }
}
