/*
 * Code-behind for a resource dictionary whose template event handlers do no work themselves: each
 * reads the sending element's data context and passes the event unchanged to the matching view
 * model method.
 */
using System.Windows;
using System.Windows.Input;
using SelviRa.BasicComponents.ViewModels;

namespace SelviRa.BasicComponents.Resource.Styles
{
    public partial class VariableComponetsStyles : ResourceDictionary
    {
        public VariableComponetsStyles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tree view's DataContext must be a StructureDefinition for this cast to succeed.
        /// </summary>
        private void StructureDefinition_TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((StructureDefinition)((FrameworkElement)sender).DataContext).TreeView_SelectedItemChanged(sender, e);
        }

        /// <summary>
        /// Single-value and array text boxes route to separate ChangeVariable handlers, each
        /// getting the original sender and key arguments.
        /// </summary>
        private void ChangeVariable_TextBox_KeyDown_1(object sender, KeyEventArgs e)
        {
            ((ChangeVariable)((FrameworkElement)sender).DataContext).TextBox_KeyDown_1(sender, e);
        }

        private void ChangeVariable_TextBox_KeyDown_Array(object sender, KeyEventArgs e)
        {
            ((ChangeVariable)((FrameworkElement)sender).DataContext).TextBox_KeyDown_Array(sender, e);
        }
    }
}
