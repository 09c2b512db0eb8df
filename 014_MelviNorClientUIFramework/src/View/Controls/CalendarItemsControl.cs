/*
 * Items control whose template ScrollViewer can be dragged with the left mouse button to pan its
 * content, and which offers animated vertical scrolling. A press inside the viewport records the
 * start point and captures the mouse. Each move scrolls by the pointer's delta, and the release
 * ends the drag. The scroll methods pass offsets to ScrollViewerBehavior.AnimateScroll on the
 * vertical axis, and they do nothing until the template has supplied the ScrollViewer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.UIFramework.Behaviors;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class CalendarItemsControl : ItemsControl
    {
        #region Static
        static CalendarItemsControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CalendarItemsControl),
                new FrameworkPropertyMetadata(typeof(CalendarItemsControl)));
        }
        #endregion

        #region Parts
        private const string PART_ScrollViewer = "PART_ScrollViewer";
        #endregion
        #region Private variables
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Last pointer position in ScrollViewer coordinates; it is non-null exactly while a drag
        /// is in progress.
        /// </summary>
        private Point? lastDragPoint;
        /// <summary>
        /// Press position in this control's coordinates, kept so the release can tell a drag from a
        /// click.
        /// </summary>
        private Point? lastDragControlPoint;
        #endregion

        #region Methods

        #region Overridden methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without a ScrollViewer named PART_ScrollViewer leaves the field null, and
            // the next line then throws.
            scrollViewer = GetTemplateChild(PART_ScrollViewer) as ScrollViewer;
            scrollViewer.MouseLeftButtonUp += OnMouseLeftButtonUp;
            // The release handler is attached to both the preview and the bubbling event. The
            // first call clears lastDragPoint, so a second call returns without effect.
            scrollViewer.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
            scrollViewer.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            scrollViewer.MouseMove += OnMouseMove;
        }
        #endregion
        #region Mouse behavior
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (lastDragPoint.HasValue)
            {
                Point posNow = e.GetPosition(scrollViewer);

                double dX = posNow.X - lastDragPoint.Value.X;
                double dY = posNow.Y - lastDragPoint.Value.Y;

                lastDragPoint = posNow;

                // Subtracting the delta makes the content follow the pointer: moving 30 units
                // right lowers HorizontalOffset by 30.
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - dX);
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - dY);
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePos = e.GetPosition(scrollViewer);
            Point mousePosControl = e.GetPosition(this);

            if (mousePos.X <= scrollViewer.ViewportWidth && mousePos.Y < scrollViewer.ViewportHeight) //make sure we still can use the scrollbars
            {
                lastDragPoint = mousePos;
                lastDragControlPoint = mousePosControl;
                Mouse.Capture(scrollViewer);
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (lastDragPoint.HasValue)
            {
                //Fix for not impacting clicks
                if (lastDragControlPoint.HasValue)
                {
                    var newPos = e.GetPosition(this);
                    // A release more than 10 units from the press on either axis counts as a drag,
                    // and the event is marked handled so items underneath don't treat it as a
                    // click. Smaller movements let the click through.
                    if (Math.Abs(lastDragControlPoint.Value.X - newPos.X) > 10 ||
                        Math.Abs(lastDragControlPoint.Value.Y - newPos.Y) > 10)
                    {
                        e.Handled = true;
                    }

                    lastDragControlPoint = null;
                }

                scrollViewer.ReleaseMouseCapture();
                lastDragPoint = null;
            }
        }
        #endregion

        /// <summary>
        /// Scrolls only when the range scopeFrom to scopeTo is not fully inside the visible range
        /// from VerticalOffset to VerticalOffset + ViewportHeight. The animation starts 100 units
        /// past offset on the side the content comes from, so it always travels 100 units, whatever
        /// the current offset is.
        /// </summary>
        public void ScrollToVerticalOffsetIfOutOfScope(double offset, double scopeFrom, double scopeTo)
        {
            if (scrollViewer != null)
            {
                if (scopeFrom < scrollViewer.VerticalOffset ||
                    scopeTo > scrollViewer.VerticalOffset + scrollViewer.ViewportHeight)
                {
                    if (scopeFrom < scrollViewer.VerticalOffset)
                    {
                        AnimateScroll(offset + 100, offset, TimeSpan.FromSeconds(2));
                    }
                    else
                    {
                        AnimateScroll(offset - 100, offset, TimeSpan.FromSeconds(2));
                    }
                }
            }
        }

        /// <summary>
        /// The callers here ignore the returned TimeSpan.
        /// </summary>
        private TimeSpan AnimateScroll(double from, double to, TimeSpan duration)
        {
            return ScrollViewerBehavior.AnimateScroll(scrollViewer,
                from,
                to,
                duration,
                new System.Windows.Media.Animation.PowerEase { EasingMode = System.Windows.Media.Animation.EasingMode.EaseInOut },
                ScrollViewerBehavior.Direction.Vertical);
        }

        public void ScrollToNext()
        {
            if (scrollViewer != null)
            {
                // Moves to the next multiple of 200. From 450: 450 % 200 = 50, so it scrolls 150
                // to 600. From exactly 400 it scrolls a full 200 to 600.
                double ost = 200 - scrollViewer.VerticalOffset % 200;
                AnimateScroll(scrollViewer.VerticalOffset, scrollViewer.VerticalOffset + ost, TimeSpan.FromSeconds(1));
            }
        }

        public void ScrollToPrevious()
        {
            if (scrollViewer != null)
            {
                // Moves back to the previous multiple of 200. From 450 it goes back 50 to 400.
                // From 400 the remainder is 0, so it goes back a full 200 to 200.
                double ost = scrollViewer.VerticalOffset % 200;
                if (ost == 0)
                {
                    ost = 200;
                }
                AnimateScroll(scrollViewer.VerticalOffset, scrollViewer.VerticalOffset - ost, TimeSpan.FromSeconds(1));
            }
        }
        #endregion
    }
}
