/*
 * A free-text note placed on the canvas, with a text colour and a dotted link line that has no
 * arrow. The TextBox property holds the editing element from the view and hooks its PreviewKeyDown
 * event, so that pressing Delete while the note's text is empty deletes the whole note. FontColor
 * and DescribeText are set through TrySetPropRedoUndo and raise change notification only when that
 * call succeeds. CancelMask moves keyboard focus back into the text box. Right-click handling is
 * switched off by an empty override.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Model.Attributes;
using SelviRa.Model.ExportModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// 附注描述
    /// </summary>
    public class Describe : InvokableBase
    {
        private FrameworkElement _TextBox;
        /// <summary>
        /// 内容值
        /// </summary>
        [JsonIgnore]
        [CloneParameter(Mode: Model.Attributes.CloneMode.None)]
        public FrameworkElement TextBox
        {
            get { return _TextBox; }
            set
            {
                // The old element is captured first because SetProperty repoints _TextBox to the
                // new value.
                var oldTextBox = _TextBox;
                SetProperty(ref _TextBox, value);
                DispatcherHelper.UIInvoke(() =>
                {
                    // Detaching from the old element stops a discarded box from deleting this
                    // note.
                    if (oldTextBox != null) oldTextBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
                    // Removing before adding keeps a single subscription when the same element is
                    // assigned again.
                    _TextBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
                    _TextBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                });
            }
        }

        /// <summary>
        /// 键盘事件：附注内容已空时按 Delete 删除附注（在文本框处理按键前判断，删去最后一个字不删附注）
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This checks the bound DescribeText, not the box's own text; Delete on an empty note
            // calls DeleteItem.
            if (e.Key == Key.Delete && string.IsNullOrEmpty(DescribeText))
            {
                this.DeleteItem();
            }
        }

        /// <summary>
        /// The colour is kept as a hex string and defaults to black.
        /// </summary>
        private string _FontColor = "#000000";
        public string FontColor
        {
            get { return _FontColor; }
            set
            {
                // The setter lambda, the new value and the old value are handed over together;
                // change notification is raised only when the call returns true.
                if (this.TrySetPropRedoUndo(nameof(FontColor), () => { _FontColor = value; }, value, _FontColor))
                {
                    RaisePropertyChanged(nameof(FontColor));
                }
            }
        }

        private string _DescribeText;

        public string DescribeText
        {
            get { return _DescribeText; }
            set
            {
                if (this.TrySetPropRedoUndo(nameof(DescribeText), () => { _DescribeText = value; }, value, _DescribeText))
                {
                    RaisePropertyChanged(nameof(DescribeText));
                }
            }
        }

        #region 反序列化缓存

        /// <summary>
        /// 属性模板地址
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/BasicComponentsStyles.xaml";
        /// <summary>
        /// 模板对象
        /// </summary>
        static ResourceDictionary templateDic;

        #endregion

        /// <summary>
        /// 简言总结模板
        /// </summary>
        static Describe()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造
        /// </summary>
        public Describe()
        {
            ViewTemplate = templateDic["DescribeViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["DescribeSettingTemplate"] as ControlTemplate;
            // A note accepts 0 incoming lines and up to 100 target lines.
            EnterLineCountLimit = 0;
            TargetLineCountLimit = 100;
            IsShowBorder = false;
            IsDoubleClickOpen = false;
            IsDottedLine = true;
            IsLineArrow = false;
            IsShowAddLineButton = false;
            Width = 150d;
            Height = 30d;
        }

        public override void CancelMask()
        {
            // Focus is restored before the base handler runs; the null-conditional skips this when
            // no box has been assigned yet.
            TextBox?.Focus();
            base.CancelMask();
        }

        /// <summary>
        /// The empty override keeps the base right-click behaviour from running for notes.
        /// </summary>
        public override void LogicItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
