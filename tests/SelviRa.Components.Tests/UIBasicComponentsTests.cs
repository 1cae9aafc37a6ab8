/*
 * Checks that the basic UI module registers fourteen widgets in a fixed order, all without a
 * parent controller. Every class name must resolve to a view model type, except the two widgets
 * whose field types come from WPF, which must fail with a missing-file error instead.
 */
using System;
using System.IO;
using System.Linq;
using SelviRa.UIBasicComponents;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class UIBasicComponentsTests
    {
        [Fact]
        public void Module_RegistersEveryWidgetFromAssemblyJson()
        {
            var components = Host.Register(new UIBasicComponentModule(), "UIBasicAssembly");

            Assert.Equal(new[]
            {
                "ArrowElementViewModel", "CharElementViewModel", "LineElementViewModel", "UIButtonViewModel", "UIComboBox", "UIDateTime", "UIDateTimeInput",
                "UIFailButton", "UISucessButton", "UIInputViewModel", "UIProgressBar", "UIString", "UIStringInput", "UISwitch",
            }, components.Select(c => c.Name));
            Assert.All(components, c => Assert.Null(c.FatherController));
            // 箭头（Point 字段）与按钮（Color 字段）的类型要 WPF 程序集才能载入：这里只见到类型已找到、缺的是 WPF
            var needWpf = new[] { "ArrowElementViewModel", "UIButtonViewModel" };
            foreach (var c in components)
            {
                if (needWpf.Contains(c.Name))
                    Assert.Matches("^(WindowsBase|PresentationCore),", Assert.Throws<FileNotFoundException>(() => Type.GetType(c.ClassName, true)).FileName);
                else
                    Assert.Equal("SelviRa.UIBasicComponents.ViewModels." + c.Name, Type.GetType(c.ClassName, true).FullName);
            }
        }
    }
}
