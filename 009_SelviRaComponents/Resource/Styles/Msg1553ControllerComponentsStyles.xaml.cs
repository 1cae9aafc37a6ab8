using System.Windows;
using SelviRa.Msg1553ControllerComponents.ViewModels;

namespace SelviRa.Msg1553ControllerComponents.Resource.Styles
{
    public partial class Msg1553ControllerComponentsStyles : ResourceDictionary
    {
        public Msg1553ControllerComponentsStyles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards tree selection to the Msg1553Controller in the sender's DataContext. The cast
        /// throws if the DataContext is any other type.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((Msg1553Controller)((FrameworkElement)sender).DataContext).TreeView_SelectedItemChanged(sender, e);
        }
    }
}
