/*
 * Code-behind for a WhatsApp attachment grid that works like the video list. Realized items load
 * their photo data on demand, and items are selected by click, by a dragged box or through the
 * attachment scan-type toggle. Each item is a PhotosSelectedItem whose IsSelected flag is kept
 * equal to the ListBox selection: the mouse and select-all paths write the flag directly, and
 * SelectionChanged copies the list's selection into it. Start_Point carries a drag from MouseMove
 * to MouseUp, with (0,0) meaning idle.
 */
using Android_Data_Recovery.Controls;
using Android_Data_Recovery.ViewModel;
using androidDataAnalysis;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Automation.Peers;
using Peldabex.UI.Controls;

using static Peldabex.UI.Navigation.LinkCommands;


namespace Android_Data_Recovery.View.DetailView
{
    /// <summary>
    /// WhatsappAttachmentView.xaml 的交互逻辑
    /// </summary>
    public partial class WhatsappAttachmentView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Drag origin in list coordinates. The value (0,0) marks that no drag has started.
        /// </summary>
        private System.Windows.Point Start_Point;
        public WhatsappAttachmentView()
        {
            InitializeComponent();
            // Uses the locator's shared attachment view model, so LoadPhotoDataCommand below runs
            // on that one instance.
            this.DataContext = ViewModelLocator.GetInstance().WhatsappAttachment;
            ViewModelLocator.GetInstance().ScanTypeSelect.whatatcCheckedChangedEvent += ScanTypeSelect_whatatcCheckedChangedEvent;
        }

        /// <summary>
        /// Follows the attachment scan-type check box: checked selects all items and unchecked
        /// clears all items.
        /// </summary>
        private void ScanTypeSelect_whatatcCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            if (arg.IsChecked)
            {
                SelectAll();
            }
            else
            {
                UnselectAll();
            }
        }

        #region scroll
        /// <summary>
        /// For each container the virtualizing panel has realized, requests photo data once, while
        /// its PART_Image has no source. An empty list or an unloaded control does nothing.
        /// </summary>
        private void PART_WhatsappAttachmentList_ScrollChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (PART_WhatsappAttachmentList.Items.Count == 0 || !this.IsLoaded)
                return;
            VirtualizingWrapPanel container = VisualTreeHelperEx.GetChildObject<VirtualizingWrapPanel>(PART_WhatsappAttachmentList);
            if (container != null)
            {
                for (int i = container.Children.Count - 1; i >= 0; i--)
                {
                    Image image = VisualTreeHelperEx.GetChildObject<Image>((ListBoxItem)container.Children[i], "PART_Image");
                    if (image.Source == null)
                    {
                        // The request passes the container's data item, not the container itself.
                        ViewModelLocator.GetInstance().WhatsappAttachment.LoadPhotoDataCommand.Execute((container.Children[i] as System.Windows.Controls.Control).DataContext);
                    }
                }
            }
        }

        #endregion

        private void PART_WhatsappAttachmentList_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Finds the list's inner ScrollViewer through its automation scroll pattern.
            ListBoxAutomationPeer peer = new ListBoxAutomationPeer(PART_WhatsappAttachmentList);
            ScrollViewerAutomationPeer scrollPeer = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer viewer = scrollPeer.Owner as ScrollViewer;
            viewer.ScrollToTop();
            // Runs the loader directly with nulls, which it ignores, so the items visible at the
            // top get data before any scroll.
            PART_WhatsappAttachmentList_ScrollChanged(null, null);
        }
        #region 蓝框

        /// <summary>
        /// Extends the selection box while the left button is held and marks each ListBoxItem that
        /// the box touches as selected.
        /// </summary>
        private void PART_ScrollContentPresenter_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                return;

            if (!(sender is ListBox))
                return;

            ListBox listBox = sender as ListBox;

            System.Windows.Point current_Point = e.GetPosition(listBox);
            // The first move of a drag records the origin, shows an empty box there and captures
            // the mouse, so the release still reaches this list.
            if (Start_Point.Equals(new System.Windows.Point(0, 0)))
            {
                Start_Point = e.GetPosition(listBox);
                Select_Area.Visibility = Visibility.Visible;
                Select_Area.Width = 0;
                Select_Area.Height = 0;
                Select_Area.Margin = new Thickness(Start_Point.X, Start_Point.Y, 0, 0);
                listBox.CaptureMouse();

            }

            // Orders the corners for any drag direction. Example: start (100,100) and current
            // (130,80) give left 100, right 130, top 80 and bottom 100, so the box is 30 by 20.
            double left = current_Point.X < Start_Point.X ? current_Point.X : Start_Point.X;
            double right = current_Point.X > Start_Point.X ? current_Point.X : Start_Point.X;
            double top = current_Point.Y < Start_Point.Y ? current_Point.Y : Start_Point.Y;
            double bottem = current_Point.Y > Start_Point.Y ? current_Point.Y : Start_Point.Y;
            Select_Area.Width = right - left;
            Select_Area.Height = bottem - top;
            Select_Area.Margin = new Thickness(left, top, 0, 0);
            // In that example, 30 × 20 = 600 exceeds 100, so the old selection is cleared first
            // unless exactly Ctrl or exactly Shift is held. A box of 10 by 10 or less keeps it.
            if (Select_Area.Width * Select_Area.Height > 100 && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Shift)
            {

                UnselectAll();
            }

            RectangleGeometry rect = new RectangleGeometry(new Rect(left, top, Select_Area.Width, Select_Area.Height));
            GeometryHitTestParameters hitTestParams = new GeometryHitTestParameters(rect);
            // The results are ignored. All selection happens in the filter, which marks both the
            // container and its PhotosSelectedItem and keeps walking.
            HitTestResultCallback hitTestCallback = new HitTestResultCallback(x => HitTestResultBehavior.Continue);
            HitTestFilterCallback hitTestFilter = new HitTestFilterCallback(x =>
            {
                if (x is ListBoxItem)
                {
                    ((x as ListBoxItem).DataContext as PhotosSelectedItem).IsSelected = true;
                    (x as ListBoxItem).IsSelected = true;
                }
                return HitTestFilterBehavior.Continue;
            });
            VisualTreeHelper.HitTest(listBox, hitTestFilter, hitTestCallback, hitTestParams);

        }

        /// <summary>
        /// When the left button is released, hides the box, selects the item under the pointer and
        /// ends the drag.
        /// </summary>
        private void PART_ScrollContentPresenter_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            if (!(sender is ListBox))
                return;

            ListBox listBox = sender as ListBox;
            Select_Area.Visibility = System.Windows.Visibility.Hidden;
            bool isHite = false;
            if (true)
            {
                PointHitTestParameters pointParams = new PointHitTestParameters(e.GetPosition(listBox));

                HitTestResultCallback callback = new HitTestResultCallback(x =>HitTestResultBehavior.Stop);

                HitTestFilterCallback filterCallback = new HitTestFilterCallback(x =>
                {    
                    // Any ListBoxItem the filter sees is marked selected, whether or not Ctrl is
                    // held.
                    if (x is ListBoxItem)
                    {
                        ((x as ListBoxItem).DataContext as PhotosSelectedItem).IsSelected = true;

                        (x as ListBoxItem).IsSelected = true;

                    }
                    // Only reaching a PhotoItemControl counts as a hit and ends the walk. A
                    // ListBoxItem alone lets the walk continue into its children.
                    if (x is Android_Data_Recovery.Controls.PhotoItemControl)
                    {

                        isHite = true;
                        return HitTestFilterBehavior.Stop;
                    }
                    else
                    {
                        return HitTestFilterBehavior.Continue;
                    }


                });

                VisualTreeHelper.HitTest(listBox, filterCallback, callback, pointParams);
                // With no hit and no drag recorded, a click on empty space clears every selection.
                // After a drag, the box's selection stays.
                if (isHite == false && Start_Point.Equals(new System.Windows.Point(0, 0)))
                {
                    UnselectAll();
                }

                // Returns to the idle marker and releases the capture taken when the drag began.
                Start_Point = new Point(0, 0);
                listBox.ReleaseMouseCapture();
            }
        }

        #endregion


        #region 鼠标

        /// <summary>
        /// Clears the list's selection, then clears the flag on every PhotosSelectedItem, including
        /// items without a realized container.
        /// </summary>
        public void UnselectAll()
        {
            if (PART_WhatsappAttachmentList != null)
            {
                PART_WhatsappAttachmentList.UnselectAll();
                foreach (var item in PART_WhatsappAttachmentList.Items)
                {
                    if (item is PhotosSelectedItem)
                    {
                        (item as PhotosSelectedItem).IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selects every list item and sets the flag on every PhotosSelectedItem.
        /// </summary>
        public void SelectAll()
        {
            if (PART_WhatsappAttachmentList != null)
            {
                PART_WhatsappAttachmentList.SelectAll();
                foreach (var item in PART_WhatsappAttachmentList.Items)
                {
                    if (item is PhotosSelectedItem)
                    {
                        (item as PhotosSelectedItem).IsSelected = true;
                    }
                }

            }
        }


        private void cb_selectAll_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Brings every item's flag in step with the list's selection. The list's SelectedItems
        /// also holds items the virtualizing panel has no container for (scrolled out of view), so
        /// clicks with Ctrl or Shift, drags and select-all all leave the flags equal to what the
        /// list shows as selected, and Recover exports exactly those items.
        /// </summary>
        private void PART_WhatsappAttachmentList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // A set of the selected items keeps the membership test below a hash lookup for each
            // item.
            HashSet<object> selectedItems = new HashSet<object>();
            foreach (object selected in listBox.SelectedItems)
            {
                selectedItems.Add(selected);
            }
            foreach (object item in listBox.Items)
            {
                PhotosSelectedItem selectedItem = item as PhotosSelectedItem;
                bool isSelected = selectedItems.Contains(item);
                // Assigned only on a change, so unchanged items raise no selection events.
                if (selectedItem != null && selectedItem.IsSelected != isSelected)
                {
                    selectedItem.IsSelected = isSelected;
                }
            }
        }

        #endregion
    }
}
