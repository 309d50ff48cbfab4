/*
 * Arranges list items in a grid of fixed-size cells and creates containers only for the rows that
 * can be seen. Measure works out the columns from the width and the rows from the item count. It
 * then stores the extent and viewport in the scroll state, asks the generator for containers over
 * the visible index range, and recycles every other container. Arrange places each realized child
 * from its item index, shifted up by the scroll offset. Scroll commands change only offset.Y and
 * then invalidate measure, so the next measure realizes the new rows. Layout and IScrollInfo share
 * the extent, viewport and offset fields.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Android_Data_Recovery.Controls
{
    /// <summary>
    /// Items panel of the photo, video and WhatsApp attachment lists. Items are laid out left to
    /// right in cells of ItemWidth x ItemHeight and wrap into rows; only the rows inside the
    /// viewport get containers, so Children holds just the realized ListBoxItems (the views load
    /// thumbnails for those on ScrollChanged). The panel scrolls vertically by itself through
    /// IScrollInfo, which the ListBox's ScrollViewer uses while CanContentScroll is true.
    /// </summary>
    public class VirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Pixels moved per line step. A wheel step multiplies it by the system's wheel-lines
        /// setting, for example 16 × 3 = 48.
        /// </summary>
        private const double ScrollLineSize = 16;

        /// <summary>
        /// AffectsMeasure makes a new cell size re-run MeasureOverride, which recomputes the
        /// columns, the extent and the realized range.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(double), typeof(VirtualizingWrapPanel),
                new FrameworkPropertyMetadata(120.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(double), typeof(VirtualizingWrapPanel),
                new FrameworkPropertyMetadata(140.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Total content size in pixels: columns × ItemWidth by rows × ItemHeight, set during
        /// measure.
        /// </summary>
        private Size extent = new Size(0, 0);
        /// <summary>
        /// The last size given to measure or arrange. Its height is infinite when the panel is not
        /// inside a scroll viewer.
        /// </summary>
        private Size viewport = new Size(0, 0);
        /// <summary>
        /// Scroll position. Only Y ever changes; X stays 0, so the horizontal shift in GetItemRect
        /// is always zero.
        /// </summary>
        private Point offset = new Point(0, 0);

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        #region Layout

        protected override Size MeasureOverride(Size availableSize)
        {
            int itemCount = GetItemCount();
            int columns = GetColumns(availableSize.Width);
            // Ceiling division: 10 items in 3 columns give (10 + 2) / 3 = 4 rows, and 0 items give
            // 0 rows. Columns is at least 1, so this never divides by zero.
            int rows = (itemCount + columns - 1) / columns;

            // The scroll state is updated before the range is computed because GetVisibleRange
            // reads the viewport and the clamped offset.
            UpdateScrollInfo(availableSize, new Size(columns * ItemWidth, rows * ItemHeight));

            int firstIndex;
            int lastIndex;
            GetVisibleRange(itemCount, columns, out firstIndex, out lastIndex);

            // InternalChildren is read before the generator so that the panel's children
            // collection exists when the generator starts handing out containers.
            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;

            // An empty list or a zero cell height gives firstIndex 0 and lastIndex -1, so nothing
            // is generated and CleanUpItems removes every child.
            if (itemCount > 0 && firstIndex <= lastIndex)
            {
                GeneratorPosition startPosition = generator.GeneratorPositionFromIndex(firstIndex);
                // Offset 0 means the first item already has a container at that child index;
                // otherwise the new container goes right after the realized one it is relative to.
                int childIndex = (startPosition.Offset == 0) ? startPosition.Index : startPosition.Index + 1;

                // Passing true lets generation start on a container that is already realized;
                // GenerateNext then returns it with newlyRealized false.
                using (generator.StartAt(startPosition, GeneratorDirection.Forward, true))
                {
                    for (int itemIndex = firstIndex; itemIndex <= lastIndex; ++itemIndex, ++childIndex)
                    {
                        bool newlyRealized;
                        UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
                        // A null container ends generation early, and the remaining indices stay
                        // unrealized.
                        if (child == null)
                        {
                            break;
                        }
                        if (newlyRealized)
                        {
                            if (childIndex >= children.Count)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                InsertInternalChild(childIndex, child);
                            }
                            generator.PrepareItemContainer(child);
                        }
                        // Every child in range is measured with the fixed cell size, not only the
                        // newly realized ones.
                        child.Measure(new Size(ItemWidth, ItemHeight));
                    }
                }
            }

            // Cleanup runs after generation, so the containers the range needs are kept and only
            // those outside it go back to the generator.
            CleanUpItems(firstIndex, lastIndex);

            // An infinite constraint is answered with the extent, because a panel cannot report an
            // infinite desired size.
            double width = double.IsInfinity(availableSize.Width) ? extent.Width : availableSize.Width;
            double height = double.IsInfinity(availableSize.Height) ? extent.Height : availableSize.Height;
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator generator = this.ItemContainerGenerator;
            int columns = GetColumns(finalSize.Width);

            // Arrange refreshes the viewport with the final size and keeps the extent that measure
            // computed.
            UpdateScrollInfo(finalSize, extent);

            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                UIElement child = this.InternalChildren[i];
                // The item index comes from the child's generator position, so placement follows
                // item order whatever the realization order was. For example, item 7 with 3
                // columns lands in row 2, column 1.
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                child.Arrange(GetItemRect(itemIndex, columns));
            }
            return finalSize;
        }

        /// <summary>
        /// Containers of items that left the visible rows are handed back to the generator.
        /// </summary>
        private void CleanUpItems(int firstIndex, int lastIndex)
        {
            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;

            // Walking backwards keeps the indices of children not yet visited valid while others
            // are removed.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                GeneratorPosition childPosition = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(childPosition);
                if (itemIndex < firstIndex || itemIndex > lastIndex)
                {
                    // The generator drops the container at the same position as the panel child,
                    // so the two stay in step.
                    generator.Remove(childPosition, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
        }

        /// <summary>
        /// Add and Reset are handled by the next measure; removed, replaced or moved items drop
        /// their containers here, as a virtualizing panel must.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Position.Index is the child index of the first affected container, and
                    // ItemUICount is how many of the affected items had realized containers.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
            }
            base.OnItemsChanged(sender, args);
        }

        private int GetItemCount()
        {
            ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
            return (itemsControl != null && itemsControl.HasItems) ? itemsControl.Items.Count : 0;
        }

        private int GetColumns(double width)
        {
            // Without a usable width, all items go into one row. The column count equals the item
            // count and is at least 1, so later divisions never divide by zero.
            if (double.IsInfinity(width) || double.IsNaN(width) || ItemWidth <= 0)
            {
                return Math.Max(1, GetItemCount());
            }
            // For example, a width of 500 with ItemWidth 120 gives Floor(4.17) = 4 columns; a
            // width narrower than one cell still gives 1.
            return Math.Max(1, (int)Math.Floor(width / ItemWidth));
        }

        /// <summary>
        /// First and last item of the rows that the viewport touches. Outside a scroll viewer
        /// (infinite height) every item is in range.
        /// </summary>
        private void GetVisibleRange(int itemCount, int columns, out int firstIndex, out int lastIndex)
        {
            if (itemCount == 0 || ItemHeight <= 0)
            {
                firstIndex = 0;
                lastIndex = -1;
                return;
            }
            if (double.IsInfinity(viewport.Height))
            {
                firstIndex = 0;
                lastIndex = itemCount - 1;
                return;
            }
            // Trace with offset 300, viewport 400, ItemHeight 140 and 4 columns: firstRow =
            // Floor(2.14) = 2 and lastRow = Ceiling(5) - 1 = 4, so the range is items 8 to 19.
            int firstRow = (int)Math.Floor(offset.Y / ItemHeight);
            int lastRow = (int)Math.Ceiling((offset.Y + viewport.Height) / ItemHeight) - 1;
            // Clamping to itemCount - 1 keeps both indices valid when the offset lies past the
            // content.
            firstIndex = Math.Min(firstRow * columns, itemCount - 1);
            lastIndex = Math.Min((lastRow + 1) * columns - 1, itemCount - 1);
        }

        private Rect GetItemRect(int itemIndex, int columns)
        {
            int row = itemIndex / columns;
            int column = itemIndex % columns;
            // Cells are placed in content coordinates minus the scroll offset, so rows above the
            // viewport get a negative Y.
            return new Rect(column * ItemWidth - offset.X, row * ItemHeight - offset.Y, ItemWidth, ItemHeight);
        }

        #endregion

        #region IScrollInfo

        /// <summary>
        /// Shared by measure and arrange. The scroll viewer is notified only when the viewport,
        /// extent or offset actually changed.
        /// </summary>
        private void UpdateScrollInfo(Size availableSize, Size newExtent)
        {
            bool changed = false;
            if (viewport != availableSize)
            {
                viewport = availableSize;
                changed = true;
            }
            if (extent != newExtent)
            {
                extent = newExtent;
                changed = true;
            }
            // Keeps the offset inside the content when items are removed or the view grows.
            double maxOffset = Math.Max(0, extent.Height - (double.IsInfinity(viewport.Height) ? extent.Height : viewport.Height));
            // With an infinite viewport height, maxOffset is 0. Otherwise, for example, extent 560
            // and viewport 400 give a maxOffset of 160.
            if (offset.Y > maxOffset)
            {
                offset.Y = maxOffset;
                changed = true;
            }
            // ScrollOwner stays null until a scroll viewer assigns itself.
            if (changed && ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        public ScrollViewer ScrollOwner { get; set; }

        /// <summary>
        /// Stored for the scroll viewer's use; the panel itself never reads either flag.
        /// </summary>
        public bool CanHorizontallyScroll { get; set; }

        public bool CanVerticallyScroll { get; set; }

        public double ExtentWidth
        {
            get { return extent.Width; }
        }

        public double ExtentHeight
        {
            get { return extent.Height; }
        }

        public double ViewportWidth
        {
            get { return viewport.Width; }
        }

        public double ViewportHeight
        {
            get { return viewport.Height; }
        }

        public double HorizontalOffset
        {
            get { return offset.X; }
        }

        public double VerticalOffset
        {
            get { return offset.Y; }
        }

        /// <summary>
        /// Line, page and wheel steps only compute a target; SetVerticalOffset clamps it to the
        /// content.
        /// </summary>
        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - ScrollLineSize);
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + ScrollLineSize);
        }

        /// <summary>
        /// Horizontal commands do nothing, because the columns are fitted to the viewport width.
        /// </summary>
        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - ViewportHeight);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + ViewportHeight);
        }

        public void PageLeft()
        {
        }

        public void PageRight()
        {
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - ScrollLineSize * SystemParameters.WheelScrollLines);
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + ScrollLineSize * SystemParameters.WheelScrollLines);
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        /// <summary>
        /// Only vertical scrolling: the columns always fit the viewport width.
        /// </summary>
        public void SetHorizontalOffset(double horizontalOffset)
        {
        }

        public void SetVerticalOffset(double verticalOffset)
        {
            // Clamps to the range [0, extent - viewport]. With extent 560 and viewport 400, a
            // request of 500 gives 160 and a negative request gives 0.
            double maxOffset = Math.Max(0, extent.Height - viewport.Height);
            verticalOffset = Math.Max(0, Math.Min(verticalOffset, maxOffset));
            if (verticalOffset != offset.Y)
            {
                offset.Y = verticalOffset;
                if (ScrollOwner != null)
                {
                    ScrollOwner.InvalidateScrollInfo();
                }
                // Invalidating measure makes MeasureOverride realize the rows for the new offset;
                // arrange then shifts them into place.
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Scrolls the row of the given container into view (keyboard moves in the list).
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // A visual that is not a realized child returns Rect.Empty and leaves the scroll
            // position unchanged.
            int childIndex = this.InternalChildren.IndexOf(visual as UIElement);
            if (childIndex < 0)
            {
                return Rect.Empty;
            }
            int itemIndex = this.ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(childIndex, 0));
            int columns = GetColumns(viewport.Width);
            // Row top in content coordinates. For example, item 9 in 4 columns with ItemHeight 140
            // is in row 2, with top 280.
            double top = (itemIndex / columns) * ItemHeight;
            if (top < offset.Y)
            {
                SetVerticalOffset(top);
            }
            else if (top + ItemHeight > offset.Y + viewport.Height)
            {
                // Scrolls just far enough that the row's bottom edge meets the viewport's bottom
                // edge.
                SetVerticalOffset(top + ItemHeight - viewport.Height);
            }
            // The requested rectangle is returned exactly as it was passed in.
            return rectangle;
        }

        #endregion
    }
}
