/*
 * Code-behind for a video list that loads thumbnails only for the items the virtualizing panel has
 * realized, and lets the user select items by click, by dragging a rubber-band box or through the
 * video scan-type toggle. Selection is kept in two places: the ListBox's own selection and each
 * VideosSelectedItem's IsSelected flag. The mouse and select-all paths write both, and
 * SelectionChanged copies the list's selection into the flags. Start_Point carries a drag from
 * MouseMove to MouseUp, with (0,0) meaning that no drag is in progress.
 */
using Android_Data_Recovery.Controls;
using Android_Data_Recovery.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Automation.Peers;
using Peldabex.UI.Controls;

using static Peldabex.UI.Navigation.LinkCommands;
using androidDataAnalysis;

namespace Android_Data_Recovery.View.DetailView
{
    /// <summary>
    /// VideosView.xaml 的交互逻辑
    /// </summary>
    public partial class VideosView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Drag origin in ListBox coordinates. Both mouse handlers treat (0,0) as "no drag in
        /// progress".
        /// </summary>
        private System.Windows.Point Start_Point;
        public VideosView()
        {
            InitializeComponent();
            // Binds to the shared videos view model from the locator, so the commands run below
            // act on that one instance.
            this.DataContext = ViewModelLocator.GetInstance().Videos;
            // Removing before adding keeps this instance's handler from being attached twice.
            ViewModelLocator.GetInstance().ScanTypeSelect.videoCheckedChangedEvent -= ScanTypeSelect_videoCheckedChangedEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.videoCheckedChangedEvent += ScanTypeSelect_videoCheckedChangedEvent;
        }

        /// <summary>
        /// Checked selects every item and unchecked clears every item, including items that have no
        /// realized container.
        /// </summary>
        private void ScanTypeSelect_videoCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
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
        private void btn_back_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The navigation target is one pipe-separated string: a view path, the frame to show
            // it in, and the RightReplace mode.
            NavigateLink.Execute("View/360Care/ScanItemDetailView/PhotosView.xaml|_360CareMainFrame|RightReplace", null);
        }

        #region scroll
        /// <summary>
        /// Neither sender nor e is read, which lets Loaded call this handler with nulls. Nothing
        /// runs on an empty list or before the control is loaded.
        /// </summary>
        private void PART_VideosList_ScrollChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (PART_VideosList.Items.Count == 0 || !this.IsLoaded)
                return;
            VirtualizingWrapPanel container = VisualTreeHelperEx.GetChildObject<VirtualizingWrapPanel>(PART_VideosList);
            if (container != null)
            {
                // Only realized items are children of the panel. Items scrolled out of view have
                // no container and get no load request here.
                for (int i = container.Children.Count - 1; i >= 0; i--)
                {
                    Image image = VisualTreeHelperEx.GetChildObject<Image>((ListBoxItem)container.Children[i], "PART_Image");
                    // An image that already has a source is not requested again, so repeated
                    // scroll events do not reload thumbnails.
                    if (image.Source == null)
                    {
                        ViewModelLocator.GetInstance().Videos.LoadVideoDataCommand.Execute((container.Children[i] as System.Windows.Controls.Control).DataContext);
                    }
                }
            }
        }

        #endregion

        private void PART_VideosList_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ListBoxAutomationPeer peer = new ListBoxAutomationPeer(PART_VideosList);
            ScrollViewerAutomationPeer scrollPeer = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer viewer = scrollPeer.Owner as ScrollViewer;
            // Scrolls to the top, then loads the first visible thumbnails at once instead of
            // waiting for a scroll event.
            viewer.ScrollToTop();
            PART_VideosList_ScrollChanged(null, null);
        }
        #region 蓝框

        /// <summary>
        /// While the left button is held, draws the blue selection box and selects every
        /// ListBoxItem that the box's hit test reaches.
        /// </summary>
        private void PART_ScrollContentPresenter_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                return;

            if (!(sender is ListBox))
                return;

            ListBox listBox = sender as ListBox;

            ScrollBar scrollbar = VisualTreeHelperEx.GetChildObject<ScrollBar>(listBox, "PART_VerticalScrollBar");
            // While the scroll bar holds the mouse capture, returning here keeps a scroll drag
            // from drawing a selection box.
            if (scrollbar != null && scrollbar.IsMouseCaptureWithin == true)
                return;

            System.Windows.Point current_Point = e.GetPosition(listBox);
            // On the first move of a drag, records the origin, shows a zero-size box there and
            // captures the mouse, so later moves and the release still reach this list after the
            // pointer leaves it.
            if (Start_Point.Equals(new System.Windows.Point(0, 0)))
            {
                Start_Point = e.GetPosition(listBox);
                Select_Area.Visibility = Visibility.Visible;
                Select_Area.Width = 0;
                Select_Area.Height = 0;
                Select_Area.Margin = new Thickness(Start_Point.X, Start_Point.Y, 0, 0);
                listBox.CaptureMouse();

            }

            // Orders the two corners so the box works in any drag direction. Example: start
            // (50,40) and current (20,90) give left 20, right 50, top 40 and bottom 90, so the box
            // is 30 wide and 50 high at margin (20,40).
            double left = current_Point.X < Start_Point.X ? current_Point.X : Start_Point.X;
            double right = current_Point.X > Start_Point.X ? current_Point.X : Start_Point.X;
            double top = current_Point.Y < Start_Point.Y ? current_Point.Y : Start_Point.Y;
            double bottem = current_Point.Y > Start_Point.Y ? current_Point.Y : Start_Point.Y;
            Select_Area.Width = right - left;
            Select_Area.Height = bottem - top;
            Select_Area.Margin = new Thickness(left, top, 0, 0);
            // A box larger than 100 square units (1500 in the example) clears the earlier
            // selection unless Ctrl alone or Shift alone is held. The test compares for equality,
            // so Ctrl and Shift held together still clear it. A smaller box, such as a jitter
            // during a click, keeps the selection.
            if (Select_Area.Width * Select_Area.Height > 100 && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Shift)
            {

                UnselectAll();
            }

            // The hit test is used only for its filter. The result callback always continues, and
            // the filter marks each ListBoxItem it is handed as selected, on both the container
            // and its data object.
            RectangleGeometry rect = new RectangleGeometry(new Rect(left, top, Select_Area.Width, Select_Area.Height));
            GeometryHitTestParameters hitTestParams = new GeometryHitTestParameters(rect);
            HitTestResultCallback hitTestCallback = new HitTestResultCallback(x => HitTestResultBehavior.Continue);
            HitTestFilterCallback hitTestFilter = new HitTestFilterCallback(x =>
            {
                if (x is ListBoxItem)
                {
                    ((x as ListBoxItem).DataContext as VideosSelectedItem).IsSelected = true;
                    (x as ListBoxItem).IsSelected = true;
                }
                return HitTestFilterBehavior.Continue;
            });
            VisualTreeHelper.HitTest(listBox, hitTestFilter, hitTestCallback, hitTestParams);

        }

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
                // Point hit test at the release position. The filter stops at the first
                // ListBoxItem it reaches.
                PointHitTestParameters pointParams = new PointHitTestParameters(e.GetPosition(listBox));

                HitTestResultCallback callback = new HitTestResultCallback(x => HitTestResultBehavior.Stop);

                HitTestFilterCallback filterCallback = new HitTestFilterCallback(x =>
                {
                    if (x is ListBoxItem)
                    {
                        // With Ctrl held, the item is left to the list's own Ctrl toggle,
                        // which SelectionChanged copies into the flags.
                        if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                        {
                            ((x as ListBoxItem).DataContext as VideosSelectedItem).IsSelected = true;

                            (x as ListBoxItem).IsSelected = true;

                        }
                        isHite = true;
                        return HitTestFilterBehavior.Stop;
                    }
                    else
                    {
                        return HitTestFilterBehavior.Continue;
                    }


                });

                VisualTreeHelper.HitTest(listBox, filterCallback, callback, pointParams);
                // If no item is under the pointer and no drag was recorded, this was a plain click
                // on empty space, which clears the selection. After a drag, Start_Point is not
                // (0,0), so the dragged selection is kept.
                if (isHite == false && Start_Point.Equals(new System.Windows.Point(0, 0)))
                {

                    UnselectAll();

                }

                // Resets the marker and frees the capture taken in MouseMove, so the next press
                // starts a new drag.
                Start_Point = new Point(0, 0);
                listBox.ReleaseMouseCapture();
            }
        }

        #endregion


        #region 鼠标

        /// <summary>
        /// Clears the ListBox selection, then sets the flag to false on every VideosSelectedItem in
        /// Items. This reaches items that have no container as well.
        /// </summary>
        public void UnselectAll()
        {
            if (PART_VideosList != null)
            {
                PART_VideosList.UnselectAll();
                foreach (var item in PART_VideosList.Items)
                {
                    if (item is VideosSelectedItem)
                    {
                        (item as VideosSelectedItem).IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selects every item in the list and sets every VideosSelectedItem flag to true.
        /// </summary>
        public void SelectAll()
        {
            if (PART_VideosList != null)
            {
                PART_VideosList.SelectAll();
                foreach (var item in PART_VideosList.Items)
                {
                    if (item is VideosSelectedItem)
                    {
                        (item as VideosSelectedItem).IsSelected = true;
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
        private void PART_VideosList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // Copies SelectedItems into a set, so each check below is a hash lookup rather than a
            // scan of the selection.
            HashSet<object> selectedItems = new HashSet<object>();
            foreach (object selected in listBox.SelectedItems)
            {
                selectedItems.Add(selected);
            }
            foreach (object item in listBox.Items)
            {
                VideosSelectedItem selectedItem = item as VideosSelectedItem;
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
