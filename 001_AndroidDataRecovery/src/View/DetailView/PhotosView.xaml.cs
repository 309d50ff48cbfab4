/*
 * Shows the recovered photos in a virtualizing list bound to the shared Photos view-model and
 * keeps each PhotosSelectedItem's IsSelected flag in step with the list's selection. Thumbnails
 * load lazily: on load and on scroll, each realized item whose image has no source asks the
 * view-model to load its data. Rubber-band selection is built from mouse events. The first move
 * with the left button down records Start_Point, shows Select_Area and captures the mouse; later
 * moves resize the area and hit-test it; mouse-up hides it, handles a plain click and clears
 * Start_Point. Select-all and clear-all from the scan-type page arrive through
 * photoCheckedChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DeviceService;
using Android_Data_Recovery.Controls;
using Android_Data_Recovery.ViewModel;
using Peldabex.UI.Controls;
using static Peldabex.UI.Navigation.LinkCommands;


namespace Android_Data_Recovery.View.DetailView
{
    /// <summary>
    /// PhotosView.xaml 的交互逻辑
    /// </summary>
    public partial class PhotosView : UserControl
    {
        /// <summary>
        /// Drag origin in list coordinates. The value (0,0) means no drag is in progress; it is set
        /// by the first move with the left button down and restored on mouse-up.
        /// </summary>
        private System.Windows.Point Start_Point;

        public PhotosView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().Photos;
            // Removing the handler before adding it keeps this instance subscribed at most once on
            // the shared scan-type view-model.
            ViewModelLocator.GetInstance().ScanTypeSelect.photoCheckedChangedEvent -= ScanTypeSelect_photoCheckedChangedEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.photoCheckedChangedEvent += ScanTypeSelect_photoCheckedChangedEvent;
        }

        private void ScanTypeSelect_photoCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            if (arg.IsChecked)
            {
                this.SelectAll();
            }
            else
            {
                this.UnselectAll();
            }
        }
        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            // Navigates through the shared NavigateLink command, passing one bar-separated target
            // string.
            NavigateLink.Execute(@"View/360Care/ScanItemDetailView/PhotosView.xaml|_360CareMainFrame|RightReplace", null);
        }

        /// <summary>
        /// Loads thumbnails only for items the virtualizing panel has realized; items out of view
        /// have no container and load once they scroll in. The sender and arguments are never read,
        /// so this handler can also be called directly.
        /// </summary>
        private void PART_PhotoList_ScrollChanged(object sender, RoutedEventArgs e)
        {
            if (this.PART_PhotoList.Items.Count == 0)
            {
                return;
            }
            if (!this.IsLoaded)
            {
                return;
            }
            var container = VisualTreeHelperEx.GetChildObject<VirtualizingWrapPanel>(this.PART_PhotoList);
            if (container != null)
            {
                for (int i = container.Children.Count - 1; i >= 0; --i)
                {
                    // Each realized container is searched for the image named PART_Image; an image
                    // with no source marks an item whose data is not loaded yet.
                    var image = VisualTreeHelperEx.GetChildObject<System.Windows.Controls.Image>(container.Children[i] as System.Windows.Controls.ListBoxItem, "PART_Image");

                    if (image.Source == null)
                    {
                        ViewModelLocator.GetInstance().Photos.LoadPhotoDataCommand.Execute((container.Children[i] as Control).DataContext);
                    }
                }
            }
        }

        private void PART_PhotoList_Loaded(object sender, RoutedEventArgs e)
        {
            // The list's ScrollViewer is reached through the automation peer's scroll pattern. The
            // list is moved to the top and the first visible thumbnails are loaded at once,
            // because no scroll event has fired yet.
            ListBoxAutomationPeer peer = new ListBoxAutomationPeer(PART_PhotoList);
            ScrollViewerAutomationPeer p = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer sv = p.Owner as ScrollViewer;
            sv.ScrollToTop();
            this.PART_PhotoList_ScrollChanged(null, null);
        }

        private void PART_ScrollContentPresenter_MouseMove(object sender, MouseEventArgs e)
        {
            //如果不是左键按下 直接返回
            if (e.LeftButton != MouseButtonState.Pressed)
                return;
            //如何不是鼠标在listBox中 直接返回
            if (!(sender is ListBox))
                return;
            ListBox listBox = sender as ListBox;
            //如果点中滚动条 返回
            ScrollBar Bar = VisualTreeHelperEx.GetChildObject<ScrollBar>(listBox, "PART_VerticalScrollBar");
            if (Bar != null && Bar.IsMouseCaptureWithin)
                return;
            //取得鼠标的坐标
            System.Windows.Point position = e.GetPosition(listBox);
            //如果鼠标开始时的坐标为0,0  那么 就赋值,并将selectArea显示出来
            if (Start_Point.Equals(new System.Windows.Point(0, 0)))
            {
                Start_Point = e.GetPosition(listBox);
                Select_Area.Visibility = Visibility.Visible;
                Select_Area.Width = 0;
                Select_Area.Height = 0;
                Select_Area.Margin = new System.Windows.Thickness(Start_Point.X, Start_Point.Y, 0, 0);
                // Capturing the mouse keeps move and up events coming to the list after the
                // pointer leaves it, so mouse-up still ends the drag.
                listBox.CaptureMouse();
            }
            //设置selectArea 显示区域的坐标及大小
            double x1 = position.X < Start_Point.X ? position.X : Start_Point.X;
            double x2 = position.X > Start_Point.X ? position.X : Start_Point.X;
            double y1 = position.Y < Start_Point.Y ? position.Y : Start_Point.Y;
            double y2 = position.Y > Start_Point.Y ? position.Y : Start_Point.Y;
            Select_Area.Width = x2 - x1;
            Select_Area.Height = y2 - y1;
            Select_Area.Margin = new Thickness(x1, y1, 0, 0);
            //只有不是ctrl和shift的时候才进行reset,而且只有当面积>100的时候
            if (Select_Area.Width * Select_Area.Height > 100 && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Shift)
            {
                this.UnselectAll();
            }
            //这里穿的geometry是固定的矩形(点击并拖动的时候画的矩形),进行这个矩形与listbox画的矩形的相交运算.
            RectangleGeometry geometry = new RectangleGeometry(new Rect(x1, y1, Select_Area.Width, Select_Area.Height));
            GeometryHitTestParameters hitTestParams = new GeometryHitTestParameters(geometry);
            // The result callback only continues, so the whole tree is walked. Selection happens
            // in the filter, which is called for the visuals met along the way.
            HitTestResultCallback resultCallback = result => HitTestResultBehavior.Continue;

            HitTestFilterCallback filterCallback = (x) =>
            {
                //如果捕获到了listboxitem设置其isselected属性
                if (x is ListBoxItem)
                {
                    (((x as ListBoxItem).DataContext) as PhotosSelectedItem).IsSelected = true;
                    (x as ListBoxItem).IsSelected = true;
                }
                return HitTestFilterBehavior.Continue;
            };
            VisualTreeHelper.HitTest(listBox, filterCallback, resultCallback, hitTestParams);
        }

        /// <summary>
        /// Ends a drag or handles a click with a point hit test at the release position. A plain
        /// click selects the item under the pointer. With Ctrl held, the item is left to the list's
        /// own Ctrl toggle, which SelectionChanged copies into the flags.
        /// </summary>
        private void PART_ScrollContentPresenter_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //如果不是左键弹起 直接返回
            if (e.ChangedButton != MouseButton.Left)
                return;
            //如果sender不是ListBox  return
            if (!(sender is ListBox))
                return;
            ListBox listbox = sender as ListBox;

            Select_Area.Visibility = Visibility.Collapsed;
            bool found = false;
            PointHitTestParameters hitParams = new PointHitTestParameters(e.GetPosition(listbox));
            // The hit test stops at the first hit. By then the filter has marked any ListBoxItem
            // it passed and set found if it reached a PhotoItemControl.
            HitTestResultCallback HitTestCallback = result => { return HitTestResultBehavior.Stop; };
            HitTestFilterCallback HitFilterCallback = (x) =>
            {
                if (x is ListBoxItem)
                {
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                    {
                        (((x as ListBoxItem).DataContext) as PhotosSelectedItem).IsSelected = true;
                        (x as ListBoxItem).IsSelected = true;
                    }
                }
                if (x is PhotoItemControl)
                {
                    found = true;
                    return HitTestFilterBehavior.Stop;
                }
                return HitTestFilterBehavior.Continue;
            };
            //进行鼠标弹起时位置与listbox的显示区域进行测试运算.
            VisualTreeHelper.HitTest(listbox, HitFilterCallback, HitTestCallback, hitParams);
            // A click on empty space, meaning no photo control was hit and no drag started
            // (Start_Point still (0,0)), clears the selection. This check must run before
            // Start_Point is reset below.
            if (!found && Start_Point.Equals(new System.Windows.Point(0, 0)))
            {
                this.UnselectAll();
            }
            Start_Point = new System.Windows.Point(0, 0);
            listbox.ReleaseMouseCapture();
        }

        /// <summary>
        /// Clears the list's selection and then every item's IsSelected flag, so both agree even
        /// for items with no realized container.
        /// </summary>
        public void UnselectAll()
        {
            if (PART_PhotoList != null)
            {
                PART_PhotoList.UnselectAll();
                foreach (var photoitem in this.PART_PhotoList.Items)
                {
                    if (photoitem is PhotosSelectedItem)
                    {
                        (photoitem as PhotosSelectedItem).IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors UnselectAll: it selects every item in the list and sets each flag to true.
        /// </summary>
        public void SelectAll()
        {
            if (PART_PhotoList != null)
            {
                PART_PhotoList.SelectAll();
                foreach (var photoitem in this.PART_PhotoList.Items)
                {
                    if (photoitem is PhotosSelectedItem)
                    {
                        (photoitem as PhotosSelectedItem).IsSelected = true;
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
        private void PART_PhotoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // Putting the selected items in a set makes each membership check constant-time,
            // rather than a scan of SelectedItems for every item.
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
    }
}
