/*
 * Code-behind for the start block's configuration view. Clicking a filter row's panel toggles
 * IsCheck on the row's view model, and clicking its checkbox asks that view model to rebuild its
 * selected topic name list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelviRa.DranoLix.ViewModels;
using SelviRa.Model.Attributes;

namespace SelviRa.DranoLix.Views
{
    /// <summary>
    /// GarnoNexStartConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class GarnoNexStartConfigView : UserControl
    {
        public GarnoNexStartConfigView()
        {
            this.InitializeComponent();
        }
        private void ListBoxItem_Click(object sender, MouseButtonEventArgs e)
        {
            var result = this.listBox.SelectedItem;
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FilterConiditionDisplayViewModel condition = (sender as FrameworkElement).DataContext as FilterConiditionDisplayViewModel;
            // Flips the row's check state, so a click anywhere on the panel acts like a click on
            // the box.
            condition.IsCheck = condition.IsCheck ? false: true;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            FilterConiditionDisplayViewModel condition = (sender as FrameworkElement).DataContext as FilterConiditionDisplayViewModel;
            condition.UpdateSelectTopicNmaeList();
        }
    }
}
