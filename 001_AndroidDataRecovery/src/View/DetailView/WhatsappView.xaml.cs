/*
 * Wires the WhatsApp detail grid to shared view models from ViewModelLocator. Its Whatsapp view
 * model is the data context, and ScanTypeSelect holds the category and overall check states.
 * Selection moves both ways: the header checkbox, row checkboxes and mouse selection set item
 * IsSelected flags and the WaItemCheck and ItemCheckAll states, and the category checkbox event
 * pushes back into the grid and view model. Two template selectors pick cell and message templates
 * from resources on the ancestor UserControl named whatsappView.
 */
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    using System;
    using System.Windows.Input;
    using ViewModel;
    using Peldabex.UI.Controls;
    using DeviceService;

    public partial class WhatsappView : UserControl
    {
        public WhatsappView()
        {
            this.InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().Whatsapp;
            // Removing before adding keeps this instance's handler registered at most once on the
            // shared ScanTypeSelect view model.
            ViewModelLocator.GetInstance().ScanTypeSelect.whatCheckedChangedEvent -= new ScanTypeSelectViewModel.WhatCheckedChangedEventHandle(ScanTypeSelect_whatCheckedChangedEvent);
            ViewModelLocator.GetInstance().ScanTypeSelect.whatCheckedChangedEvent += new ScanTypeSelectViewModel.WhatCheckedChangedEventHandle(ScanTypeSelect_whatCheckedChangedEvent);
        }

        /// <summary>
        /// Follows the category checkbox: checked selects every grid row and every view model item,
        /// and unchecked clears both, so the grid highlight and the IsSelected flags stay in step.
        /// </summary>
        void ScanTypeSelect_whatCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            if (arg.IsChecked)
            {
                DG_Whatsapp.SelectAll();
                ViewModelLocator.GetInstance().Whatsapp.SelectAll();
            }
            else
            {
                DG_Whatsapp.UnselectAll();
                ViewModelLocator.GetInstance().Whatsapp.UnSelectAll();
            }
        }

        private void WhatsappView_Loaded(object sender, RoutedEventArgs e)
        {

        }


        private void DG_Whatsapp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void DG_Whatsapp_MouseDown(object sender, MouseButtonEventArgs e)
        {
           
        }



        private void DG_Whatsapp_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Ticking the header marks the WhatsApp category checked and selects every row in both
        /// the view model and the grid.
        /// </summary>
        private void CB_SelectedAll_Check(object sender, RoutedEventArgs e)
        {
            CheckBox selectCB = sender as CheckBox;
            if (selectCB != null)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = true;
                ViewModelLocator.GetInstance().Whatsapp.SelectAll();
                DG_Whatsapp.SelectAll();
            }
        }

        /// <summary>
        /// Undoes the header check by clearing the category flag and deselecting every row in the
        /// view model and the grid.
        /// </summary>
        private void CB_SelectedAll_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox selectCB = sender as CheckBox;
            if (selectCB != null)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = false;
                ViewModelLocator.GetInstance().Whatsapp.UnSelectAll();
                DG_Whatsapp.UnselectAll();
            }
        }

        private void Item_Check_Click(object sender, RoutedEventArgs e)
        {
            CheckBox selectCB = sender as CheckBox;
            // The checkbox sits inside a row's visual tree, so walking up to the enclosing
            // DataGridRow yields the row whose DataContext is the item.
            var row = VisualTreeHelperEx.GetParentObject<DataGridRow>(selectCB);

            (row.DataContext as WhatsappSelectedItem).IsSelected = !(row.DataContext as WhatsappSelectedItem).IsSelected;
            // Both the item flag and the row highlight are flipped, so they stay equal only if
            // they were equal before the click.
            row.IsSelected = !row.IsSelected;
            // Header state comes from the selected count against the row count: with 5 rows, 2
            // selected gives null on both flags, 5 gives true and 0 gives false.
            if (ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount() > 0 &&
                              ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount() < DG_Whatsapp.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount() == DG_Whatsapp.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }
        }

        private void DG_Whatsapp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Every flag is cleared first and then set for the grid's current selection; in the
            // opposite order the clearing pass would wipe the selection just written.
            foreach (var cItem in DG_Whatsapp.Items)
            {
                (cItem as WhatsappSelectedItem).IsSelected = false;
            }
            foreach (var cItem in DG_Whatsapp.SelectedItems)
            {
                (cItem as WhatsappSelectedItem).IsSelected = true;
            }
            if (ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount() > 0 &&
                              ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount() < DG_Whatsapp.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (DG_Whatsapp.Items.Count > 0 && ViewModelLocator.GetInstance().Whatsapp.SelectedItemCount() == DG_Whatsapp.Items.Count)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }

        }
    }

    public class WhatsappContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Picks the sender or receiver template from the message port; any other port, or an item
        /// that is not a MessageContentWrapper, falls back to the base selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is MessageContentWrapper)
            {
                MessageContentWrapper content = item as MessageContentWrapper;
                DeviceService.MessagePort port;
                // The port goes through its string name; if parsing fails, port holds the enum's
                // default value and the switch decides from that.
                Enum.TryParse(content.Port.ToString(), out port);

                // TryFindResource returns null for a missing key, and the as cast also gives null
                // for a resource that is not a DataTemplate.
                UserControl parentUserControl = VisualTreeHelperEx.GetParentObject<UserControl>(container, "whatsappView");
                switch (port)
                {
                    case DeviceService.MessagePort.SEND:
                        return parentUserControl.TryFindResource("SenderContentListBoxTemplate") as DataTemplate;
                    case DeviceService.MessagePort.RECEIVE:
                        return parentUserControl.TryFindResource("ReceiverContentListBoxTemplate") as DataTemplate;
                }
            }
           
            return base.SelectTemplate(item, container);
        }
    }

    public class DeletedWhatsappDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Deleted rows get CellDeletedTemplate and others CellNormalTemplate, decided by
        /// Info.IsDeleted; other item types go to the base selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is WhatsappSelectedItem)
            {
                WhatsappSelectedItem whatsappItem = item as WhatsappSelectedItem;

                bool isDeleted = whatsappItem.Info.IsDeleted;
                UserControl parentUserControl = VisualTreeHelperEx.GetParentObject<UserControl>(container, "whatsappView");
                if (isDeleted)
                {
                    return parentUserControl.TryFindResource("CellDeletedTemplate") as DataTemplate;
                }
                else
                {
                    return parentUserControl.TryFindResource("CellNormalTemplate") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
