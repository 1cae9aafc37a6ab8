/*
 * Code-behind for a UDP components resource dictionary that forwards tree view selection changes
 * to the UDPController bound as the tree's data context.
 */
using System.Windows;
using SelviRa.UDPComponents.ViewModels;

namespace SelviRa.UDPComponents.Resource.Styles
{
    public partial class UDPComponentsStyles : ResourceDictionary
    {
        public UDPComponentsStyles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender's DataContext must be a UDPController; the original sender and arguments are
        /// passed on unchanged.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((UDPController)((FrameworkElement)sender).DataContext).TreeView_SelectedItemChanged(sender, e);
        }
    }
}
