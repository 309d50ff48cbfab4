/*
 * Code-behind for the message list, bound to the shared Messages view model, keeping the grid's
 * row selection and each MessagesSelectedItem's IsSelected flag in step. The message category
 * choice in ScanTypeSelect and the header select-all box set both records at once. Row checkboxes
 * and grid clicks update them and then recompute a tri-state through UpdateScanTypeState. That
 * state goes to ScanTypeSelect, not to the header box.
 */
using Android_Data_Recovery.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    public partial class MessagesView : UserControl
    {
        public MessagesView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().Messages;
            // Removing first keeps this instance's handler attached at most once to the shared
            // event.
            ViewModelLocator.GetInstance().ScanTypeSelect.msgCheckedChangedEvent -= ScanTypeSelect_msgCheckedChangedEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.msgCheckedChangedEvent += ScanTypeSelect_msgCheckedChangedEvent;
        }

        private void ScanTypeSelect_msgCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            // This path updates only the grid and Messages; MsgItemCheck and the header box are
            // not written here.
            if (arg.IsChecked)
            {
                DG_Messages.SelectAll();
                ViewModelLocator.GetInstance().Messages.SelectAll();
            }
            else
            {
                DG_Messages.UnselectAll();
                ViewModelLocator.GetInstance().Messages.UnSelectAll();
            }
        }

        /// <summary>
        /// Tri-state: 2 of 4 selected gives null, 4 of 4 gives true and none gives false, as does an
        /// empty list. The result goes to both the message choice and the overall box.
        /// </summary>
        private void UpdateScanTypeState()
        {
            var messages = ViewModelLocator.GetInstance().Messages;
            bool? state;
            // The selected count comes from the view model while the total is the grid's row
            // count, so both must describe the same set of messages.
            if (messages.SelectedItemCount() > 0 && messages.SelectedItemCount() < DG_Messages.Items.Count)
                state = null;
            else if (DG_Messages.Items.Count > 0 && messages.SelectedItemCount() == DG_Messages.Items.Count)
                state = true;
            else
                state = false;

            ViewModelLocator.GetInstance().ScanTypeSelect.MsgItemCheck = state;
            ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = state;
        }

        private void MessagesView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void DG_Messages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DG_Messages_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void DG_Messages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Ticking the header marks the message category checked and selects every row in both
        /// the view model and the grid.
        /// </summary>
        private void CB_SelectedAll_Check(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.MsgItemCheck = true;
                ViewModelLocator.GetInstance().Messages.SelectAll();
                DG_Messages.SelectAll();
            }
        }

        private void CB_SelectedAll_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // Clears the category flag, then every view model item, then every grid row,
                // mirroring the ticked case.
                ViewModelLocator.GetInstance().ScanTypeSelect.MsgItemCheck = false;
                ViewModelLocator.GetInstance().Messages.UnSelectAll();
                DG_Messages.UnselectAll();
            }
        }

        private void Item_Check_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // The row is found as the checkbox's DataGridRow ancestor, and its DataContext is the
            // message item it shows.
            DataGridRow row = VisualTreeHelperEx.GetParentObject<DataGridRow>(checkBox);
            MessagesSelectedItem item = row.DataContext as MessagesSelectedItem;
            // The item's flag and the row's selection are each flipped, so a selected message
            // turns unselected in both records and the reverse.
            item.IsSelected = !item.IsSelected;
            row.IsSelected = !row.IsSelected;

            UpdateScanTypeState();
        }

        private void DG_Messages_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Rebuilds every item flag from the grid: all are cleared, then those in SelectedItems
            // are set, so ctrl or shift selections reach the view model. With four rows and two
            // selected, the state passed on is null.
            foreach (object item in DG_Messages.Items)
            {
                (item as MessagesSelectedItem).IsSelected = false;
            }
            foreach (object item in DG_Messages.SelectedItems)
            {
                (item as MessagesSelectedItem).IsSelected = true;
            }

            UpdateScanTypeState();
        }
    }
}
