/*
 * Code-behind for a send configuration view that keeps a header "use original value" checkbox and
 * the per-row checkboxes in step. Each handler acts only when the DataContext is a
 * MsgDataBindingEditorViewModel, and any other context makes it do nothing. Checking the header
 * sets every row, unchecking it clears every row, and clicking a row clears the header flag if any
 * row is left unset.
 */
using SelviRa.Core.Helpers;
using SelviRa.UDPComponents.ViewModels;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Core.ViewModels;

namespace SelviRa.UDPComponents.Views
{
    /// <summary>
    /// MsgSendConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class MsgSendConfigView : UserControl
    {
        public MsgSendConfigView()
        {
            InitializeComponent();
        }

        /// <summary>
        ///  改变表头中的所有使用报文原值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxHead_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is MsgDataBindingEditorViewModel model)
            {
                foreach (var item in model.SignalInMsgBindingViewModels)
                {
                    item.SignalBindingInfoViewModel.IsUseOriginalValue = true;
                }
            }
        }
        /// <summary>
        /// 取消全部使用原值的状态，为true 时再把值设为false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Stops at the first unset row: with three rows where the second is false, the header
            // flag goes false and the third row is never looked at. Setting a row back on never
            // sets the header flag to true here.
            if (this.DataContext is MsgDataBindingEditorViewModel model)
            {
                foreach (var item in model.SignalInMsgBindingViewModels)
                {
                    if (!item.SignalBindingInfoViewModel.IsUseOriginalValue)
                    {
                        model.IsAllUseOriginalValue = false;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// 表头取消勾选时，取消所有行的使用原值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is MsgDataBindingEditorViewModel model)
            {
                // Only acts when the header flag is already false, so a click that leaves the flag
                // true changes no row.
                if (model.IsAllUseOriginalValue == false)
                {
                    foreach (var item in model.SignalInMsgBindingViewModels)
                    {
                        item.SignalBindingInfoViewModel.IsUseOriginalValue = false;
                    }
                }
            }
        }
    }

}
