/*
 * Code-behind for the document list, bound to the shared Document view model. It keeps three
 * selection records in step: the grid's row selection, each DocumentSelectedItem's IsSelected flag
 * and the header select-all box. Changes arrive from the document category choice in
 * ScanTypeSelect, the header box, a row's checkbox or a mouse click in the grid, and each path
 * updates both the grid and the view model. The row and click paths then recompute a tri-state
 * through GetSelectionState and push it to the header box and to ScanTypeSelect's DocItemCheck and
 * ItemCheckAll.
 */
using Android_Data_Recovery.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    public partial class DocumentView : UserControl
    {
        public DocumentView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().Document;
            // Detaching before attaching leaves at most one copy of this instance's handler on the
            // shared ScanTypeSelect event.
            ViewModelLocator.GetInstance().ScanTypeSelect.documentCheckedChangedEvent -= ScanTypeSelect_documentCheckedChangedEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.documentCheckedChangedEvent += ScanTypeSelect_documentCheckedChangedEvent;
        }

        private void ScanTypeSelect_documentCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            // The header box is looked up inside the grid's visual tree on each call; when the
            // lookup returns null, only the grid and the view model are updated.
            CheckBox selectAll = VisualTreeHelperEx.GetChildObject<CheckBox>(DG_Document, "CB_SelectedAll");
            if (arg.IsChecked)
            {
                DG_Document.SelectAll();
                ViewModelLocator.GetInstance().Document.SelectAll();
                if (selectAll != null)
                    selectAll.IsChecked = true;
            }
            else
            {
                DG_Document.UnselectAll();
                ViewModelLocator.GetInstance().Document.UnSelectAll();
                if (selectAll != null)
                    selectAll.IsChecked = false;
            }
        }

        /// <summary>
        /// Tri-state result: 3 of 5 selected gives null, 5 of 5 gives true and 0 of 5 gives false.
        /// An empty grid gives false.
        /// </summary>
        private bool? GetSelectionState()
        {
            var document = ViewModelLocator.GetInstance().Document;
            if (document.SelectedItemCount() > 0 && document.SelectedItemCount() < DG_Document.Items.Count)
                return null;
            // The row-count guard is what keeps an empty grid, where 0 equals 0, from reading as
            // all selected.
            if (DG_Document.Items.Count > 0 && document.SelectedItemCount() == DG_Document.Items.Count)
                return true;
            return false;
        }

        private void UpdateSelectAllState()
        {
            CheckBox selectAll = VisualTreeHelperEx.GetChildObject<CheckBox>(DG_Document, "CB_SelectedAll");
            // Without the header box nothing is written, so DocItemCheck and ItemCheckAll also
            // stay unchanged.
            if (selectAll == null)
                return;

            bool? state = GetSelectionState();
            selectAll.IsChecked = state;
            ViewModelLocator.GetInstance().ScanTypeSelect.DocItemCheck = state;
            // ItemCheckAll receives the state computed from this list alone, so the overall box
            // follows the document selection.
            ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = state;
        }

        private void DocumentView_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox selectAll = VisualTreeHelperEx.GetChildObject<CheckBox>(DG_Document, "CB_SelectedAll");
            // On load only the header box is refreshed; the ScanTypeSelect flags are left as they
            // are.
            if (selectAll != null)
                selectAll.IsChecked = GetSelectionState();
        }

        private void DG_Document_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DG_Document_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void DG_Document_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void CB_SelectedAll_Check(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // Sets the category flag first, then marks every item in the view model and every
                // grid row, so both records agree with the ticked header.
                ViewModelLocator.GetInstance().ScanTypeSelect.DocItemCheck = true;
                ViewModelLocator.GetInstance().Document.SelectAll();
                DG_Document.SelectAll();
            }
        }

        private void CB_SelectedAll_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // Mirrors the ticked case: the category flag is cleared, then every item in the
                // view model, then every grid row.
                ViewModelLocator.GetInstance().ScanTypeSelect.DocItemCheck = false;
                ViewModelLocator.GetInstance().Document.UnSelectAll();
                DG_Document.UnselectAll();
            }
        }

        private void Item_Check_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // The row is found as the checkbox's DataGridRow ancestor, and its DataContext is the
            // document item it shows.
            DataGridRow row = VisualTreeHelperEx.GetParentObject<DataGridRow>(checkBox);
            DocumentSelectedItem item = row.DataContext as DocumentSelectedItem;
            // The item's flag and the row's selection are both flipped, so a selected document
            // turns unselected in both records and the reverse.
            item.IsSelected = !item.IsSelected;
            row.IsSelected = !row.IsSelected;

            UpdateSelectAllState();
        }

        private void DG_Document_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The grid's selection is treated as the source: every item is cleared, then each
            // selected row's item is set. With five rows and rows 1 and 3 selected, items 1 and 3
            // end true, the rest false, and the header state becomes null.
            foreach (object item in DG_Document.Items)
            {
                (item as DocumentSelectedItem).IsSelected = false;
            }
            foreach (object item in DG_Document.SelectedItems)
            {
                (item as DocumentSelectedItem).IsSelected = true;
            }

            UpdateSelectAllState();
        }
    }
}
