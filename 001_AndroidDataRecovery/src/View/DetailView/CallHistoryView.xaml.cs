/*
 * Keeps the call-history grid, its header select-all checkbox, the shared CallHistory view model
 * and the call flags on the shared ScanTypeSelect view model in step, and picks a cell template
 * for each row by whether the record is deleted. Both view models come from the ViewModelLocator
 * singleton. Selection can change through the category event, the header checkbox, a row checkbox
 * or a mouse selection. The row and mouse paths then compare SelectedItemCount with the grid's
 * item count and write back a three-state value for some, all or none.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Android_Data_Recovery.ViewModel;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    /// <summary>
    /// CallHistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class CallHistoryView : UserControl
    {
        /// <summary>
        /// Binds the view to the shared CallHistory instance and subscribes to the category event;
        /// removing the handler before adding it keeps this instance from being registered twice.
        /// </summary>
        public CallHistoryView()
        {
            InitializeComponent();
            DataContext = ViewModelLocator.GetInstance().CallHistory;
            ViewModelLocator.GetInstance().ScanTypeSelect.callCheckedChangedEvent -= new ViewModel.ScanTypeSelectViewModel.CallCheckedChangedEventHandle(ScanTypeSelect_callCheckedChangedEvent);
            ViewModelLocator.GetInstance().ScanTypeSelect.callCheckedChangedEvent += new ViewModel.ScanTypeSelectViewModel.CallCheckedChangedEventHandle(ScanTypeSelect_callCheckedChangedEvent);            

        }

        /// <summary>
        /// Applies a category-level check or uncheck to the whole list: grid rows and view-model
        /// items are selected or cleared together, and the header checkbox is set to match.
        /// </summary>
        private void ScanTypeSelect_callCheckedChangedEvent(object sender, ViewModel.ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            // The header checkbox lives inside the grid's visual tree and is looked up by name; it
            // can be null when that part is not built, so each use is guarded.
            CheckBox cb = VisualTreeHelperEx.GetChildObject<CheckBox>(DG_CallHistory, "CB_SelectedAll");
           if (arg.IsChecked)
           {
               this.DG_CallHistory.SelectAll();
               ViewModelLocator.GetInstance().CallHistory.SelectAll();
               if (cb != null)
               {
                   cb.IsChecked = true;
               }
           }
           else
           {
               this.DG_CallHistory.UnselectAll();
               ViewModelLocator.GetInstance().CallHistory.UnselectAll();
               if (cb != null)
               {
                   cb.IsChecked = false;
               }
           }
           
        }

        /// <summary>
        /// Sets the header from the current selection: 3 of 10 selected gives null (indeterminate),
        /// 10 of 10 gives true and 0 of 10 gives false. An empty grid matches 0 == 0 and gets true.
        /// </summary>
        private void CallHistoryView_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox cb = VisualTreeHelperEx.GetChildObject<CheckBox>(DG_CallHistory, "CB_SelectedAll");

           if (cb == null) return;
           if (ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() < this.DG_CallHistory.Items.Count)
           {
               cb.IsChecked = null;
           }
           else if (ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() == this.DG_CallHistory.Items.Count)
           {
               cb.IsChecked = true;
           }
           else
           {
               cb.IsChecked = false; ;
           }
        }

        private void DG_CallHistory_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }


        /// <summary>
        /// Ticking the header marks the call category checked, then selects every view-model item
        /// and every grid row.
        /// </summary>
        private void CB_SelectedAll_Check(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
           if (cb != null)
           {
               ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = true;
               ViewModelLocator.GetInstance().CallHistory.SelectAll();
               this.DG_CallHistory.SelectAll();
           }
        }

        private void CB_SelectedAll_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
           if (cb != null)
           {
               ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = false;
               ViewModelLocator.GetInstance().CallHistory.UnselectAll();
               this.DG_CallHistory.UnselectAll();
           }
        }

        private void DG_CallHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
       
        

        /// <summary>
        /// Toggles both the bound item's IsSelected flag and the grid row's selection, so the two
        /// stay matched.
        /// </summary>
        private void Item_Check_Click(object sender, RoutedEventArgs e)
        {
            var tempCheckBox = sender as CheckBox;
            // Walks up from the clicked checkbox to its DataGridRow, whose DataContext is that
            // row's CallHistorySelectedItem.
            var row = VisualTreeHelperEx.GetParentObject<DataGridRow>(tempCheckBox);
            (row.DataContext as ViewModel.CallHistorySelectedItem).IsSelected = !(row.DataContext as ViewModel.CallHistorySelectedItem).IsSelected;
            row.IsSelected = !row.IsSelected;

            CheckBox cb = VisualTreeHelperEx.GetChildObject<CheckBox>(DG_CallHistory, "CB_SelectedAll");
            if (cb == null) return;
            // Pushes the three-state value to the header, the call category flag and the global
            // select-all flag; with 2 of 5 selected, all three become null.
            if (ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() < this.DG_CallHistory.Items.Count)
            {
                cb.IsChecked = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() == this.DG_CallHistory.Items.Count)
            {
                cb.IsChecked = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                cb.IsChecked = false; ;
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }

        }

        /// <summary>
        /// Copies the grid's mouse selection into the view model. Every item's IsSelected is
        /// cleared first and then set again for each item in SelectedItems, so items dropped from
        /// the selection end up false.
        /// </summary>
        private void DG_CallHistory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            foreach (var item in DG_CallHistory.Items)
            {
                (item as ViewModel.CallHistorySelectedItem).IsSelected = false;
            }
            foreach (var row in DG_CallHistory.SelectedItems)
            {
                (row as ViewModel.CallHistorySelectedItem).IsSelected = true;
            }

            CheckBox cb = VisualTreeHelperEx.GetChildObject<CheckBox>(DG_CallHistory, "CB_SelectedAll");
            if (cb == null) return;
            if (ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() < this.DG_CallHistory.Items.Count)
            {
                cb.IsChecked = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (this.DG_CallHistory.Items.Count > 0 && ViewModelLocator.GetInstance().CallHistory.SelectedItemCount() == this.DG_CallHistory.Items.Count)
            {
                cb.IsChecked = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                cb.IsChecked = false; ;
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }
        }
    }

    public class DeletedCallDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is CallHistorySelectedItem)
            {
                CallHistorySelectedItem callItem = item as CallHistorySelectedItem;
                var deleted = callItem.Info.IsDeleted;
                // Templates are resources of the enclosing UserControl named callHistoryView,
                // found by walking up from the cell container. TryFindResource returns null
                // instead of throwing when a key is missing.
                var frameworkElement = VisualTreeHelperEx.GetParentObject<UserControl>(container, "callHistoryView");
                if (!deleted)
                {
                    return (DataTemplate)frameworkElement.TryFindResource("CellNormalTemplate");
                }
                else
                    return (DataTemplate)frameworkElement.TryFindResource("CellDeletedTemplate");
            }
            // Items that are not call records get the base selector's result.
            return base.SelectTemplate(item, container);
        }
    }

}
