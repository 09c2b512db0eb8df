/*
 * Lays out ListBoxItem children whose content is a VideoViewModel with ImageVisibility Visible or
 * Hidden as wrapped lines, each line centered along the panel's orientation. MeasureOverride
 * copies the Orientation property into a field and adds up tile sizes line by line to report the
 * desired size. ArrangeOverride and ArrangeLine read that copied field, so they rely on measure
 * running first, as WPF's layout pass does. With four or more visible tiles, ArrangeOverride first
 * simulates the wrapping. If the first line would leave exactly one tile over, it ends that line
 * one tile early so the second line holds two.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.Controls
{

    public class BalancedWrapPanel : System.Windows.Controls.Panel
    {
        #region Orientation property

        /// <summary>
        /// <see cref="Orientation"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
                "Orientation",
                typeof(Orientation),
                typeof(BalancedWrapPanel),
                new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }

            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Set just before the callback restores a rejected value, so the nested callback raised by
        /// that SetValue returns at once, clearing the flag, instead of validating the old value
        /// again.
        /// </summary>
        private bool _ignorePropertyChange = false;

        /// <summary>
        /// Rejects any value other than Horizontal or Vertical, such as an out-of-range integer
        /// cast to Orientation, by restoring the old value and throwing ArgumentException. Valid
        /// values trigger a new measure pass.
        /// </summary>
        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thisInstance = (BalancedWrapPanel)d;
            var value = (Orientation)e.NewValue;

            if (thisInstance._ignorePropertyChange)
            {
                thisInstance._ignorePropertyChange = false;
                return;
            }

            if (value != Orientation.Horizontal && value != Orientation.Vertical)
            {
                // Invalid value, ignore and reset it back to the original value
                thisInstance._ignorePropertyChange = true;
                // This SetValue re-enters the callback synchronously; the flag set just above
                // makes that nested call return before it can throw or invalidate.
                thisInstance.SetValue(OrientationProperty, (Orientation)e.OldValue);

                String msg = String.Format(CultureInfo.InvariantCulture, "Invalid Orientation value '{0}'.", value);
                throw new ArgumentException(msg, "value");
            }

            thisInstance.InvalidateMeasure();
        }

        #endregion Orientation property

        /// <summary>
        /// Captured at the start of each measure pass; ArrangeOverride and ArrangeLine use this
        /// copy rather than reading the property again.
        /// </summary>
        private Orientation o;
        /// <summary>
        /// Reset and recomputed on every arrange; when true, the first line is closed early and
        /// ArrangeLine offsets that line by half its last tile.
        /// </summary>
        private bool isNumItemInNextRowIsOne = false;

        #region methods

        /// <summary>
        /// Every child is measured with the full constraint, but only visible video tiles add to
        /// the size. Along a line, Direct sums tile sizes and Indirect keeps the largest. When the
        /// next tile would overflow, the closed line's Direct is maxed into the panel and its
        /// Indirect added. Example, horizontal, width 1000, three tiles of 400x300: two fit (800),
        /// the third wraps, so the result is 800 wide by 600 high.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            o = Orientation;
            var lineSize = new OrientedSize(o);
            var panelSize = new OrientedSize(o);
            var itemSize = new OrientedSize(o);
            var childConstraint = new Size(constraint.Width, constraint.Height);
            var itemConstraint = new OrientedSize(o, constraint.Width, constraint.Height);
            int totalVisibleVideo = 0;

            var item = new ListBoxItem();
            var videoViewModel = new VideoViewModel();

            GetTotalVisibleVideoItems(out totalVisibleVideo);
            // Measure the child.
            foreach (UIElement child1 in Children)
            {
                child1.Measure(childConstraint);
                item = child1 as ListBoxItem;

                if (item != null)
                {
                    videoViewModel = item.Content as VideoViewModel;
                    if (videoViewModel != null && videoViewModel.ImageVisibility != Visibility.Collapsed)
                    {
                        itemSize = new OrientedSize(o, item.DesiredSize.Width, item.DesiredSize.Height);
                        if (totalVisibleVideo == 1)
                        {
                            itemSize = new OrientedSize(o, child1.DesiredSize.Width, child1.DesiredSize.Height);
                        }

                        if ((lineSize.Direct + itemSize.Direct).IsGreaterThan(itemConstraint.Direct))
                        {
                            // Welcome to new line
                            panelSize.Direct = Math.Max(lineSize.Direct, panelSize.Direct);
                            panelSize.Indirect += lineSize.Indirect;
                            lineSize = itemSize;

                            // First item of the line should not exceed panel size
                            if (itemSize.Direct.IsGreaterThan(itemConstraint.Direct))
                            {
                                // A tile larger than the constraint is closed at once as a line of
                                // its own, so lineSize restarts empty and the following tile opens
                                // a fresh line.
                                panelSize.Direct = Math.Max(itemSize.Direct, panelSize.Direct);
                                panelSize.Indirect += itemSize.Indirect;
                                lineSize = new OrientedSize(o);
                            }
                        }
                        else
                        {
                            lineSize.Direct += itemSize.Direct;
                            lineSize.Indirect = Math.Max(lineSize.Indirect, itemSize.Indirect);
                        }
                    }
                }
            }

            // Add the last lineSize
            panelSize.Direct = Math.Max(lineSize.Direct, panelSize.Direct);
            panelSize.Indirect += lineSize.Indirect;

            // Direct can exceed the constraint when a single tile is larger than the space; the
            // value is returned as computed.
            return new Size(panelSize.Width, panelSize.Height);

        }

        /// <summary>
        /// Makes up to two passes over the children: an optional counting pass that records how
        /// many tiles the first line holds, then a placing pass. The placing pass calls ArrangeLine
        /// each time a line closes and once more for the trailing children. finalSize is returned
        /// unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {

            double currentDirect = 0;

            UIElementCollection children = Children;
            int totalCount = children.Count;
            int lineStart = 0;

            UIElement child = new UIElement();
            ListBoxItem item = new ListBoxItem();
            VideoViewModel videoViewModel = new VideoViewModel();
            int totalVisibleVideo = 0;
            GetTotalVisibleVideoItems(out totalVisibleVideo);

            var lineSize = new OrientedSize(o);
            var availableSize = new OrientedSize(o, finalSize.Width, finalSize.Height);

            int noOfVisibleItems = 0;
            int lineNo = 0;
            int itemPerLine = 0;
            //DESIGN to optimize video orientation when there are more than 3
            Dictionary<int, int> lineItems = new Dictionary<int, int>();

            // Cleared before each arrange so rebalancing from an earlier pass does not carry over
            // after the tile count or width changes.
            isNumItemInNextRowIsOne = false;

            // Counting pass: repeats the wrapping rule of the placing pass and stores the tile
            // count of each closed line, keyed by line number. The last, unclosed line is never
            // stored, and only entry 0 is read.
            if (totalVisibleVideo >= 4)
            {
                for (int i = 0; i < totalCount; i++)
                {
                    child = children[i];
                    item = child as ListBoxItem;

                    if (item != null)
                    {
                        videoViewModel = item.Content as VideoViewModel;
                        if (videoViewModel != null && videoViewModel.ImageVisibility != Visibility.Collapsed)
                        {
                            var itemSize = new OrientedSize(o, child.DesiredSize.Width, child.DesiredSize.Height);

                            if ((lineSize.Direct + itemSize.Direct).IsGreaterThan(availableSize.Direct))
                            {
                                // Welcome to new line
                                lineItems.Add(lineNo, itemPerLine);
                                currentDirect += lineSize.Indirect;
                                lineSize = itemSize;
                                lineNo++;
                                itemPerLine = 0;
                            }
                            else
                            {
                                lineSize.Direct += itemSize.Direct;
                                lineSize.Indirect = Math.Max(lineSize.Indirect, itemSize.Indirect);
                                itemPerLine++;
                            }
                        }
                    }
                }
                if (lineItems.ContainsKey(0) && lineItems[0] > 2)
                {
                    int itemin0 = totalVisibleVideo - lineItems[0];
                    isNumItemInNextRowIsOne = itemin0 == 1;
                }
            }

           lineSize = new OrientedSize(o);
            currentDirect = 0;
            lineStart = 0;
            child = new UIElement();
            item = new ListBoxItem();
            videoViewModel = new VideoViewModel();

            // Placing pass: the same wrapping as measure, except that each line is handed to
            // ArrangeLine as the child range [lineStart, i) when it closes.
            for (int i = 0; i < totalCount; i++)
            {
                child = children[i];
                item = child as ListBoxItem;

                if (item != null)
                {
                    videoViewModel = item.Content as VideoViewModel;
                    // Visible and Hidden tiles are positioned here, matching the counts above.
                    if (videoViewModel != null && videoViewModel.ImageVisibility != Visibility.Collapsed)
                    {
                        noOfVisibleItems++;

                        var itemSize = new OrientedSize(o, child.DesiredSize.Width, child.DesiredSize.Height);

                        if (totalVisibleVideo == 1)
                        {
                            itemSize = new OrientedSize(o, child.DesiredSize.Width, child.DesiredSize.Height);
                        }

                        if(isNumItemInNextRowIsOne && noOfVisibleItems == lineItems[0])
                        {
                            ArrangeLine(lineStart, i, availableSize.Direct, currentDirect);
                            // currentDirect accumulates the Indirect extent of the finished lines
                            // and becomes the cross-axis offset passed for the next line.
                            currentDirect += lineSize.Indirect;
                            lineSize = itemSize;
                            lineStart = i;
                        }
                        else if ((lineSize.Direct + itemSize.Direct).IsGreaterThan(availableSize.Direct))
                        {
                            // Welcome to new line
                            ArrangeLine(lineStart, i, availableSize.Direct, currentDirect);
                            currentDirect += lineSize.Indirect;
                            lineSize = itemSize;
                            lineStart = i;
                        }
                        else
                        {
                            lineSize.Direct += itemSize.Direct;
                            lineSize.Indirect = Math.Max(lineSize.Indirect, itemSize.Indirect);
                        }
                    }
                }
            }
            // Arrange the remaining children
            if (lineStart < totalCount)
            {
                ArrangeLine(lineStart, totalCount, availableSize.Direct, currentDirect);
            }
            return finalSize;
        }

        /// <summary>
        /// Places children in [lineStart, lineEnd) one after another along the orientation, at
        /// cross offset indirectOffset. It first sums the Direct size of every VideoViewModel tile,
        /// then starts at half the leftover space. Example: width 1000 with two 300 tiles gives
        /// (1000 − 600) / 2 = 200, so the tiles land at 200 and 500.
        /// </summary>
        private void ArrangeLine(int lineStart, int lineEnd, double directMaximum, double indirectOffset)
        {
            UIElementCollection children = Children;
            double arrangedDirect = 0;
            double lastElementSize = 0;
            UIElement child = new UIElement();
            ListBoxItem item = new ListBoxItem();

            VideoViewModel videoViewModel = new VideoViewModel();

            for (int i = lineStart; i < lineEnd; i++)
            {
                child = children[i];
                item = child as ListBoxItem;

                if (item != null)
                {
                    if (item.Content is VideoViewModel)
                    {
                        var itemSize = new OrientedSize(o, item.DesiredSize.Width, item.DesiredSize.Height);
                        arrangedDirect += itemSize.Direct;
                        lastElementSize = itemSize.Direct;
                    }
                }
            }

            double marginalPoint = (directMaximum - arrangedDirect) / 2;

            // On the rebalanced first line, the start becomes half the size of its last tile
            // instead; with 300-wide tiles that is 150.
            if (isNumItemInNextRowIsOne &&  lineStart == 0)
            {
                marginalPoint = lastElementSize / 2;
            }

            item = new ListBoxItem();
            videoViewModel = new VideoViewModel();
            // Final position of the Control. Control is aligned at the vertical middle of the line
            for (int i = lineStart; i < lineEnd; i++)
            {
                child = children[i];
                item = child as ListBoxItem;
                if (item != null)
                {
                    if (item.Content is VideoViewModel)
                    {
                        // Positions follow the cached orientation, so the step along the line
                        // uses the tile's size along that axis.
                        var itemSize = new OrientedSize(o, item.DesiredSize.Width, item.DesiredSize.Height);
                        // Horizontal lines put marginalPoint on X and the line offset on Y;
                        // vertical lines swap them. Each tile is sized from its own DesiredSize.
                        Rect rc = o == Orientation.Horizontal
                            ? new Rect(marginalPoint, indirectOffset, item.DesiredSize.Width, item.DesiredSize.Height)
                            : new Rect(indirectOffset, marginalPoint, item.DesiredSize.Width, item.DesiredSize.Height);
                        child.Arrange(rc);
                        marginalPoint += itemSize.Direct;
                    }
                }              
            }
        }

        //DESIGN if no video is visible, this interferes in arrange so counting visible items
        private void GetTotalVisibleVideoItems(out int totalVisibleVideo)
        {
            // Counts ListBoxItem children whose content is a VideoViewModel with ImageVisibility
            // Visible or Hidden, the same filter that measure and arrange use. The count picks the
            // single-tile branch in measure and enables the rebalancing pass at four or more.
            int total = 0;
            VideoViewModel videoViewModel = new VideoViewModel();
            ListBoxItem item = new ListBoxItem();

            foreach (var children in Children)
            {
                item = (UIElement)children as ListBoxItem;
                if (item != null)
                {
                    videoViewModel = item.Content as VideoViewModel;
                    if (videoViewModel != null && videoViewModel.ImageVisibility != Visibility.Collapsed)
                    {
                        total++;
                    }
                }
                
            }
            totalVisibleVideo = total;
        }
        #endregion methods
    }
}
