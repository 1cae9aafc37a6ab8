/*
 * Code-behind for a resource dictionary that forwards tree view selection changes from its
 * templates to the Function view model bound as the tree's data context.
 */
using System.Windows;
using SelviRa.BasicComponents.ViewModels;

namespace SelviRa.BasicComponents.Resource.Styles
{
    public partial class InvokableStyles : ResourceDictionary
    {
        public InvokableStyles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender's DataContext must be a Function, or the cast throws.
        /// </summary>
        private void Function_TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((Function)((FrameworkElement)sender).DataContext).TreeView_SelectedItemChanged(sender, e);
        }
    }
}
