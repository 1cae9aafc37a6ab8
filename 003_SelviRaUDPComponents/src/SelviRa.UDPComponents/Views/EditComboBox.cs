/*
 * Provides two WPF input controls: an editable combo box that filters its drop-down as the user
 * types, and a text box that blocks non-hexadecimal input. The combo box never shows MyItemsSource
 * directly. It copies the items into a private ObservableCollection used as ItemsSource, so
 * filtering can remove and re-add entries without changing the bound source. On first focus it
 * hooks the inner TextBox's TextChanged, which drives SetList. Closing the drop-down restores
 * filtered-out items and writes the selection to SelectSource.
 */
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using SelviRa.Core.ViewModels;
using System;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelviRa.Core.Helpers;
using System.Windows.Media;

namespace SelviRa.UDPComponents.Views
{
    public class EditComboBox: ComboBox
    {
        /// <summary>
        /// Lets the TextChanged handlers be attached only once, since each extra subscription would
        /// run the filter again per keystroke.
        /// </summary>
        private bool isFirstFocus = true;

        public static readonly DependencyProperty ItemsSourcePropertyNew
            = DependencyProperty.Register(
            "MyItemsSource", typeof(IEnumerable), typeof(EditComboBox),
            new FrameworkPropertyMetadata(ValueChanged));

        public IEnumerable MyItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourcePropertyNew); }
            set
            {
                if (value == null)
                {
                    // Null clears the local value; if a value was set, this also fires
                    // ValueChanged and empties the displayed list.
                    ClearValue(ItemsSourcePropertyNew);
                }
                else
                {
                    SetValue(ItemsSourcePropertyNew, value);
                }
            }
        }


        public static readonly DependencyProperty SelectSourcePropertyNew
            = DependencyProperty.Register(
            "SelectSource", typeof(string), typeof(EditComboBox),
            new FrameworkPropertyMetadata());

        public string SelectSource
        {
            get { return (string)GetValue(SelectSourcePropertyNew); }
            set
            {
                if (value == null)
                {
                    ClearValue(SelectSourcePropertyNew);
                }
                else
                {
                    SetValue(SelectSourcePropertyNew, value);
                }
            }
        }


        /// <summary>
        /// Rebuilds the displayed copy from scratch each time MyItemsSource changes, and leaves it
        /// empty when the source is cleared.
        /// </summary>
        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditComboBox comboBox = d as EditComboBox;
            comboBox.bindingList.Clear();
            if (comboBox.MyItemsSource == null)
            {
                return;
            }
            foreach (var item in comboBox.MyItemsSource)
            {
                comboBox.bindingList.Add(item);
            }
        }

        /// <summary>
        /// This is the collection actually shown in the drop-down. editText remembers the last
        /// filtered text so that unchanged text is not filtered twice.
        /// </summary>
        ObservableCollection<object> bindingList = new ObservableCollection<object>();
        string editText = "";



        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Built-in text search is turned off so that typed text is handled only by the custom
            // filter.
            this.IsEditable = true;
            this.IsTextSearchEnabled = false;
            this.ItemsSource = bindingList;
        }


        protected override void OnGotFocus(RoutedEventArgs e)
        {
            if (isFirstFocus == true)
            {
                this.FindTextBox(this);
                isFirstFocus = false;
            }
            else
                isFirstFocus = false;
        }

        /// <summary>
        /// Each TextBox in the visual subtree gets the handler; the search descends into other
        /// children but not into a TextBox.
        /// </summary>
        private void FindTextBox(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); ++i)
            {
                //获得为指定的索引值的子对象
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                //判断子控件是否Textbox
                if (child != null && child is TextBox)
                {
                    (child as TextBox).TextChanged += new TextChangedEventHandler(EditComboBox_TextChanged);
                }
                else
                {
                    FindTextBox(child);
                }
            }
        }

        private void EditComboBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only changes made while the inner text box has focus open the drop-down and
            // refilter.
            if ((sender as TextBox).IsFocused)
            {
                IsDropDownOpen = true;
                if (editText == this.Text)
                {
                    return;
                }
                editText = this.Text;
                SetList(editText);
            }
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            if (MyItemsSource == null)
            {
                return;
            }
            // Items removed by filtering are appended back to the end, so after a filter the order
            // can differ from MyItemsSource.
            foreach (var item in MyItemsSource)
            {
                if (!bindingList.Contains(item))
                {
                    bindingList.Add(item);
                }
            }
            // A null SelectedValue clears SelectSource through its setter instead of storing null.
            SelectSource = this.SelectedValue?.ToString();
        }

        private void SetList(string txt)
        {
            try
            {
                var value = "";
                if (MyItemsSource == null)
                {
                    return;
                }
                // Filtering applies only when the source is an ObservableCollection of
                // MsgDataInfoViewModel; any other source type leaves the list unchanged.
                var list = MyItemsSource as ObservableCollection<MsgDataInfoViewModel>;
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        string name = item.Name.ToString();
                        if (string.IsNullOrEmpty(SelectedValuePath))
                        {
                            value = "";
                        }
                        else
                        {
                            value = name.ToString();
                        }
                        // For example, with txt "ab" an item named "xaby" matches through Contains
                        // and is kept or added, while "xyz" is removed if present. value is empty
                        // when SelectedValuePath is unset, so StartsWith then matches only an
                        // empty txt; otherwise it tests the name again.
                        if (name.Contains(txt) || value.StartsWith(txt))
                        {
                            if (!bindingList.Contains(item))
                            {
                                bindingList.Add(item);
                            }
                        }
                        else if (bindingList.Contains(item))
                        {
                            bindingList.Remove(item);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception during filtering is shown in a message box instead of propagating.
                MessageBox.Show(ex.ToString());
            }
        }
    }

    public class HexadecimalTextBox : TextBox
    {
        public HexadecimalTextBox()
        {
            this.PreviewTextInput += PreviewTextInputHandle;
        }

        private void PreviewTextInputHandle(object sender, TextCompositionEventArgs e)
        {
            try
            {
                int value = 0;
                // Each input chunk must parse as hex: "f" or "A3" passes, while "g" fails and is
                // blocked.
                if (!int.TryParse(e.Text, System.Globalization.NumberStyles.HexNumber, null, out value))
                    EHandled(sender, e);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Removes every occurrence of the rejected text already in the box, restores the caret,
        /// and marks the event handled so the input is not inserted.
        /// </summary>
        private static void EHandled(object sender, TextCompositionEventArgs e)
        {
            int start = ((TextBox)sender).SelectionStart;
            ((TextBox)sender).Text = ((TextBox)sender).Text.Replace(e.Text, "");
            ((TextBox)sender).SelectionStart = start;
            e.Handled = true;
        }
    }
}
