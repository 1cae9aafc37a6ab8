// 替身：SelviRa 宿主 IDE 的窗口：组件的设置窗口 SettingView，以及脚本与 Python 代码的编辑窗口（一个多行文本框与“确定”按钮）。
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.Toolkit.Windows
{
    /// <summary>
    /// 组件的设置窗口：内容为组件的设置模板
    /// </summary>
    public class SettingView : Window
    {
    }

    /// <summary>
    /// 代码编辑窗口：确定时把文本交给回调
    /// </summary>
    public class ScriptEditWindow : Window
    {
        public ScriptEditWindow(string code, Action<string> onOk)
        {
            var textBox = new TextBox { Text = code, AcceptsReturn = true, AcceptsTab = true, FontFamily = new System.Windows.Media.FontFamily("Consolas") };
            var ok = new Button { Content = "确定", IsDefault = true };
            ok.Click += (s, e) =>
            {
                onOk(textBox.Text);
                Close();
            };
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(textBox);
            Content = panel;
            Width = 600;
            Height = 400;
        }
    }
}

namespace SelviRa.View
{
    /// <summary>
    /// Python 代码编辑窗口
    /// </summary>
    public class CodeEditView : SelviRa.Toolkit.Windows.ScriptEditWindow
    {
        public CodeEditView(string code, Action<string> onOk) : base(code, onOk)
        {
            Title = "Python";
        }
    }
}
