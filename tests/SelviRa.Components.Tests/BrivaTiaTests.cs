/*
 * BrivaTia component classes are reached only through their registered class names: Service
 * registers the module, picks the entry by name and creates its nested ResourceService type with
 * the element model. The module test checks the controller and command order, the parent link and
 * the entries added to ComponentHelper's lists.
 */
using System;
using System.Linq;
using SelviRa.BrivaTia;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Model.ExportModel;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class BrivaTiaTests
    {
        private const string Assembly = "GardatecAssembly";

        /// <summary>
        /// 组件类是 internal：像启动程序那样按登记的类名取其 ResourceService
        /// </summary>
        private static IPyCodeResourceService Service(string component, ElementModel model)
        {
            // Single throws if the component is missing or registered under that name more than
            // once.
            var item = Host.Register(new BrivaTiaModule(), Assembly).Single(c => c.Name == component);
            return (IPyCodeResourceService)Activator.CreateInstance(Type.GetType(item.ClassName, true).GetNestedType("ResourceService"), model);
        }

        [Fact]
        public void BOBCommands_SendsChosenCommandThroughItsController()
        {
            var service = Service("BOBCommands", Host.Element(("Guid", "e1"), ("Name", "BOB命令"), ("fatherGuid", "ctrl"), ("SelectCammandIndex", 3)));

            // fatherGuid "ctrl" resolves to the variable "bob", so the command is called on the
            // controller's object, and the integer index 3 is passed through unchanged.
            Assert.Equal("bob.SmitBOBCommand(3)", service.GetLogicCodeSnippet(Host.Code(("ctrl", "bob"))));
        }

        [Fact]
        public void Module_RegistersControllerAndItsCommandChild()
        {
            var components = Host.Register(new BrivaTiaModule(), Assembly);

            Assert.Equal(new[] { "BOBController", "BOBCommands" }, components.Select(c => c.Name));
            // Only the command names a parent; the controller's FatherController is null.
            Assert.Equal(new[] { null, "BOBController" }, components.Select(c => c.FatherController));
            Assert.Equal(new[] { "SelviRa.BrivaTia.ViewModels.BOBController", "SelviRa.BrivaTia.ViewModels.BOBCommands" },
                components.Select(c => Type.GetType(c.ClassName, true).FullName));
            // After registration, the command child appears in ControllerComponents and the
            // controller in Components, both tagged with this assembly name.
            Assert.Contains(ComponentHelper.ControllerComponents, c => c.Name == "BOBCommands" && c.AssemblyName == Assembly);
            Assert.Contains(ComponentHelper.Components, c => c.Name == "BOBController" && c.AssemblyName == Assembly);
        }
    }
}
