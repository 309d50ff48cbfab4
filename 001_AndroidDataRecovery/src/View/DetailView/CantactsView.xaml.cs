/*
 * Keeps the contacts grid, the shared Contacts view model and the contact flags on the shared
 * ScanTypeSelect view model in step, and picks a cell template for each row by whether the contact
 * is deleted. Both view models come from the ViewModelLocator singleton. Selection can change
 * through the category event, the header checkbox, a row checkbox or a mouse selection. The row
 * and mouse paths derive a three-state value from SelectedItemCount against the grid's item count
 * and write it to ContactItemCheck and ItemCheckAll. No code here sets the header checkbox itself.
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
    /// CantactsView.xaml 的交互逻辑
    /// </summary>
    public partial class CantactsView : UserControl
    {
        /// <summary>
        /// Binds to the shared Contacts instance; the remove-then-add keeps this instance's handler
        /// registered only once for contactCheckedChangedEvent.
        /// </summary>
        public CantactsView()
        {
            InitializeComponent();
            DataContext = ViewModelLocator.GetInstance().Contacts;
            ViewModelLocator.GetInstance().ScanTypeSelect.contactCheckedChangedEvent -= new ViewModel.ScanTypeSelectViewModel.ContactCheckedChangedEventHandle(ScanTypeSelect_contactCheckedChangedEvent);
            ViewModelLocator.GetInstance().ScanTypeSelect.contactCheckedChangedEvent += new ViewModel.ScanTypeSelectViewModel.ContactCheckedChangedEventHandle(ScanTypeSelect_contactCheckedChangedEvent);            
        }

        /// <summary>
        /// Applies a category-level check or uncheck to every contact, selecting or clearing grid
        /// rows and view-model items together; the header checkbox is left as it is.
        /// </summary>
        private void ScanTypeSelect_contactCheckedChangedEvent(object sender, ViewModel.ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            if (arg.IsChecked)
            {
                this.DG_Cantacts.SelectAll();
                ViewModelLocator.GetInstance().Contacts.SelectAll();
            }
            else
            {
                this.DG_Cantacts.UnselectAll();
                ViewModelLocator.GetInstance().Contacts.UnSelectAll();
            }
        }

        /// <summary>
        /// Has no body, so loading does not derive any state from the current selection.
        /// </summary>
        private void CantactsView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void PART_Cantacts_ScrollChanged(object sender, RoutedEventArgs e)
        {

        }

        private void DG_Cantacts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DG_Cantacts_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void DG_Cantacts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void DG_Cantacts_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Copies the grid's mouse selection into the view model. Every item's IsSelected is
        /// cleared first and then set for each item in SelectedItems, so an item dropped from the
        /// selection ends up false.
        /// </summary>
        private void DG_Cantacts_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            foreach (var item in DG_Cantacts.Items)
            {
                (item as ViewModel.ContactsSelectedItem).IsSelected = false;
            }
            foreach (var row in DG_Cantacts.SelectedItems)
            {
                (row as ViewModel.ContactsSelectedItem).IsSelected = true;
            }
            // Tri-state pushed to the contact category and select-all checkboxes: some selected
            // gives null, all gives true, none (or an empty grid) gives false.
            if (ViewModelLocator.GetInstance().Contacts.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().Contacts.SelectedItemCount() < this.DG_Cantacts.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (this.DG_Cantacts.Items.Count > 0 && ViewModelLocator.GetInstance().Contacts.SelectedItemCount() == this.DG_Cantacts.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }
        }

        /// <summary>
        /// Walks up from the clicked checkbox to its DataGridRow, then toggles both the bound
        /// ContactsSelectedItem and the row's selection so they stay matched.
        /// </summary>
        private void Item_Check_Click(object sender, RoutedEventArgs e)
        {
            var tempCheckBox = sender as CheckBox;
            var row = VisualTreeHelperEx.GetParentObject<DataGridRow>(tempCheckBox);
            (row.DataContext as ViewModel.ContactsSelectedItem).IsSelected = !(row.DataContext as ViewModel.ContactsSelectedItem).IsSelected;
            row.IsSelected = !row.IsSelected;
            // With no Count > 0 test here, an empty grid matches 0 == 0 and sets both flags to
            // true; with 4 of 9 selected, both become null.
            if (ViewModelLocator.GetInstance().Contacts.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().Contacts.SelectedItemCount() < this.DG_Cantacts.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (ViewModelLocator.GetInstance().Contacts.SelectedItemCount() == this.DG_Cantacts.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }
        }

        /// <summary>
        /// Ticking the header marks the contact category checked and selects every row in both the
        /// view model and the grid.
        /// </summary>
        private void CB_SelectedAll_Check(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = true;
                ViewModelLocator.GetInstance().Contacts.SelectAll();
                this.DG_Cantacts.SelectAll();
            }
        }

        /// <summary>
        /// Unticking the header clears the contact category flag and deselects every view-model
        /// item and every grid row.
        /// </summary>
        private void CB_SelectedAll_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = false;
                ViewModelLocator.GetInstance().Contacts.UnSelectAll();
                this.DG_Cantacts.UnselectAll();
            }
        }

    }
   

    /// <summary>
    /// Chooses CellNormalTemplate or CellDeletedTemplate from the contact's Info.IsDeleted. The
    /// templates are resources of the enclosing UserControl named contactsView, found by walking up
    /// from the cell container; non-contact items fall back to the base selector.
    /// </summary>
    public class DeletedDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is ContactsSelectedItem)
            {
                ContactsSelectedItem contactItem = item as ContactsSelectedItem;
                var deleted = contactItem.Info.IsDeleted;
                var frameworkElement = VisualTreeHelperEx.GetParentObject<UserControl>(container, "contactsView");
                if (!deleted )
                {
                     return (DataTemplate)frameworkElement.TryFindResource("CellNormalTemplate");
                }
                else
                     return (DataTemplate)frameworkElement.TryFindResource("CellDeletedTemplate");
            }
            return base.SelectTemplate(item, container);
        }
    }

}
