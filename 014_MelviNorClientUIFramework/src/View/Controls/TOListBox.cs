/*
 * Lets the user scroll the list by dragging with the left button held, and keeps SelectionChanged
 * from being raised while any mouse button is down. OnApplyTemplate finds the ScrollViewer beneath
 * the template part "Bd". The preview mouse handlers then share the down and scrolling flags with
 * the recorded start offsets and pointer points: down resets scrolling, the first move records the
 * start, later moves scroll, and up resets again.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class TOListBox : ListBox
    {
        private ScrollViewer listViewScrollViewer = null;
        private Point mouseCurrentPoint = new Point();
        private Point initialOffset = new Point();
        private Point mouseDownPoint = new Point();
        private bool isMouseDown = false;
        private bool isScrolling = false;

        static TOListBox()
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            DependencyObject border =
                this.GetTemplateChild("Bd");

            // FirstOrDefault leaves this null when no ScrollViewer is found, and the move handler
            // checks for that before scrolling.
            listViewScrollViewer =
                ViewHelper.FindVisualChildren<ScrollViewer>(border).FirstOrDefault();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            isMouseDown = true;

            if (listViewScrollViewer != null)
            {
                // Clearing the flag makes the next move record a fresh start offset and point.
                isScrolling = false;
            }

            base.OnPreviewMouseDown(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (listViewScrollViewer != null)
                {
                    mouseCurrentPoint = e.GetPosition(this);
                }

                if (!IsMouseCaptured)
                {
                    // Capturing keeps move events arriving here after the pointer leaves the list.
                    CaptureMouse();
                }

                if (!isScrolling && listViewScrollViewer != null)
                {
                    isScrolling = true;
                    initialOffset.X = listViewScrollViewer.HorizontalOffset;
                    initialOffset.Y = listViewScrollViewer.VerticalOffset;
                    mouseDownPoint = e.GetPosition(this);
                }

                // Scrolling runs opposite to the pointer. With a down point Y of 100 and a current
                // Y of 70, the difference is +30, so the vertical offset becomes its start value
                // plus 30.
                var distanceFromMouseDownPoint = mouseDownPoint - mouseCurrentPoint;

                listViewScrollViewer?.ScrollToHorizontalOffset(
                     initialOffset.X + distanceFromMouseDownPoint.X
                  );

                listViewScrollViewer?.ScrollToVerticalOffset(
                      initialOffset.Y + distanceFromMouseDownPoint.Y
                  );
            }
            base.OnPreviewMouseMove(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            isMouseDown = false;

            if (listViewScrollViewer != null)
            {
                if (isScrolling == true)
                {
                    isScrolling = false;
                }
            }

            base.OnPreviewMouseUp(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Skipping the base call means SelectionChanged listeners are not notified while a
            // button is down, so dragging does not report selections.
            if (isMouseDown)
            {
                e.Handled = true;
                return;
            }

            e.Handled = false;
            base.OnSelectionChanged(e);
        }
    }
}
