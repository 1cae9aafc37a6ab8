/*
 * Tests the model-controller blocks. They emit Python that copies a value between a model variable
 * and an expression or flow variable, then reports the change through
 * SelviRaRuntime.VariableModified with the written variable's Guid. Each block takes its
 * controller from FatherId and exposes a HandleID, and GenHandleCodes returns the same text as the
 * logic snippet. A missing selection throws with a message that quotes the element name, and
 * registration places both blocks under ModelController.
 */
using System;
using System.Linq;
using SelviRa.ModelControllerComponents;
using SelviRa.ModelControllerComponents.ViewModels;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class ModelControllerComponentsTests
    {
        [Fact]
        public void ModelVariableSet_AssignsUpdateValueToSelectedModelVariable()
        {
            var service = new ModelVariableSet.ResourceService(Host.Element(("Guid", "e1"), ("Name", "设置"), ("FatherId", "c1"),
                ("SelectedVariableGuid", "m1"), ("UpdateValue", "speed + 1")));
            var code = Host.Code(("m1", "model_speed"));

            // UpdateValue is copied verbatim as the right-hand side, and VariableModified receives
            // the Guid 'm1', not the Python name.
            var expected = "model_speed = speed + 1\r\nSelviRaRuntime.VariableModified('m1', model_speed)";
            Assert.Equal(expected, service.GetLogicCodeSnippet(code));
            Assert.Equal(expected, service.GenHandleCodes(code, "p"));
            // Set uses HandleID 1 and get uses 0; both take ControllerGuid from FatherId.
            Assert.Equal(("c1", 1), (service.ControllerGuid, service.HandleID));
        }

        [Fact]
        public void ModelVariableSet_WithoutSelectedVariableThrows()
        {
            var service = new ModelVariableSet.ResourceService(Host.Element(("Guid", "e1"), ("Name", "设置"), ("UpdateValue", "1")));

            // Without SelectedVariableGuid the logic snippet throws a plain Exception whose
            // message quotes the element Name.
            Assert.Equal("'设置'未选择要修改的变量！", Assert.Throws<Exception>(() => service.GetLogicCodeSnippet(Host.Code())).Message);
        }

        [Fact]
        public void ModelVariableGet_AssignsSelectedModelVariableToFlowVariable()
        {
            var service = new ModelVariableGet.ResourceService(Host.Element(("Guid", "e2"), ("FatherId", "c1"), ("SelectedVariableGuid", "m1"), ("SetVariable", "v1")));
            var code = Host.Code(("m1", "model_speed"), ("v1", "speed"));

            var expected = "speed = model_speed\r\nSelviRaRuntime.VariableModified('v1', speed)";
            Assert.Equal(expected, service.GetLogicCodeSnippet(code));
            Assert.Equal(expected, service.GenHandleCodes(code, "p"));
            Assert.Equal(("c1", 0), (service.ControllerGuid, service.HandleID));
        }

        [Fact]
        public void ModelVariableGet_WithoutFlowVariableThrows()
        {
            var service = new ModelVariableGet.ResourceService(Host.Element(("Guid", "e2"), ("Name", "读取"), ("SelectedVariableGuid", "m1")));

            // Get throws the same message when SetVariable is absent, even though the model
            // variable is selected.
            Assert.Equal("'读取'未选择要修改的变量！", Assert.Throws<Exception>(() => service.GetLogicCodeSnippet(Host.Code())).Message);
        }

        [Fact]
        public void Module_RegistersControllerAndItsChildBlocks()
        {
            var components = Host.Register(new MFDControllerComponentsModule(), "ModelControllerAssembly");

            // The controller comes first with no father, then its two children in the order Get,
            // Set.
            Assert.Equal(new (string, string, Type)[]
            {
                ("ModelController", null, typeof(ModelController)),
                ("ModelVariableGet", "ModelController", typeof(ModelVariableGet)),
                ("ModelVariableSet", "ModelController", typeof(ModelVariableSet)),
            }, components.Select(c => (c.Name, c.FatherController, Type.GetType(c.ClassName))));
        }
    }
}
