/*
 * Code-behind for a resource dictionary whose Loaded handler gives the loaded text box element to
 * its Describe data context, so that view model can reach the visual control.
 */
using System.Windows;
using SelviRa.BasicComponents.ViewModels;

namespace SelviRa.BasicComponents.Resource.Styles
{
    public partial class BasicComponentsStyles : ResourceDictionary
    {
        public BasicComponentsStyles()
        {
            InitializeComponent();
        }

        private void DescribeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Elements whose DataContext is not a Describe are skipped, so the handler does
            // nothing for them.
            if (((FrameworkElement)sender).DataContext is Describe describe)
            {
                describe.TextBox = (FrameworkElement)sender;
            }
        }
    }
}
