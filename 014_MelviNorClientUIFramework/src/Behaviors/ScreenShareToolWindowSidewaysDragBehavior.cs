/*
 * Moves the host window sideways while a mouse button, touch or stylus is pressed on the attached
 * element, keeping it inside the screen it was on when the press began. Each down handler records
 * the pointer's screen position in lastPoint and calls MouseOrTouchDown, which finds the window
 * and converts that screen's bounds into the window's units. Each move handler forwards to
 * MouseOrTouchMove, which shifts window.Left by the horizontal change and clamps it to the screen.
 * Each up or leave handler calls MouseOrTouchUp, which clears the shared drag state. Vertical
 * pointer movement is ignored.
 */
using log4net;
using Microsoft.Xaml.Behaviors;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Utilities;
using Screen = System.Windows.Forms.Screen;

namespace MelviNor.Client.UIFramework.Behaviors
{
    /// <summary>
    /// Lets the screen share tool window be dragged sideways within its current screen.
    /// </summary>
    public class ScreenShareToolWindowSidewaysDragBehavior : Behavior<UIElement> {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pointer position at the previous step, in screen coordinates from PointToScreenWithDpi;
        /// each move adds its X difference from this point to window.Left and then replaces it.
        /// </summary>
        private Point lastPoint;
        /// <summary>
        /// Touch device that started the drag; touch moves from any other device are ignored until
        /// MouseOrTouchUp clears it.
        /// </summary>
        private TouchDevice windowTouchDevice;
        private bool isDragging;
        /// <summary>
        /// Looked up from the element in MouseOrTouchDown and set back to null on release, so each
        /// press finds the hosting window again.
        /// </summary>
        private Window window;
        /// <summary>
        /// Screen pixels per window unit for the current screen, used to divide Bounds so they
        /// match window.Left; refreshed on every press.
        /// </summary>
        private double DPIXMonitor = 1f;
        private Screen currentScreen;
        /// <summary>
        /// Left and top of the screen after dividing its pixel bounds by DPIXMonitor, in the same
        /// units as window.Left.
        /// </summary>
        private Point currentScreenLocationWithDPI;
        private double currentScreenWidthWithDPI;

        /// <summary>
        /// Removes each handler that OnAttached adds, so a detached behavior no longer moves the
        /// window.
        /// </summary>
        protected override void OnDetaching() {
            // Dragging behavior
            AssociatedObject.TouchLeave -= AssociatedObject_TouchLeave;
            AssociatedObject.PreviewTouchMove -= AssociatedObject_PreviewTouchMove;
            AssociatedObject.PreviewTouchUp -= AssociatedObject_PreviewTouchUp;
            AssociatedObject.PreviewTouchDown -= AssociatedObject_PreviewTouchDown;

            AssociatedObject.PreviewMouseMove -= AssociatedObject_PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;

            AssociatedObject.StylusLeave -= AssociatedObject_StylusLeave;
            AssociatedObject.PreviewStylusUp -= AssociatedObject_PreviewStylusUp;
            AssociatedObject.PreviewStylusMove -= AssociatedObject_PreviewStylusMove;
            AssociatedObject.PreviewStylusDown -= AssociatedObject_PreviewStylusDown;
            base.OnDetaching();
        }
        protected override void OnAttached() {
            // Dragging behavior
            AssociatedObject.TouchLeave += AssociatedObject_TouchLeave;
            AssociatedObject.PreviewTouchMove += AssociatedObject_PreviewTouchMove;
            AssociatedObject.PreviewTouchUp += AssociatedObject_PreviewTouchUp;
            AssociatedObject.PreviewTouchDown += AssociatedObject_PreviewTouchDown;

            AssociatedObject.PreviewMouseMove += AssociatedObject_PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;

            AssociatedObject.StylusLeave += AssociatedObject_StylusLeave;
            AssociatedObject.PreviewStylusUp += AssociatedObject_PreviewStylusUp;
            AssociatedObject.PreviewStylusMove += AssociatedObject_PreviewStylusMove;
            AssociatedObject.PreviewStylusDown += AssociatedObject_PreviewStylusDown;
            base.OnAttached();
        }

        #region Touch
        /// <summary>
        /// Leaving the element ends the drag for every input, not only the leaving touch, because
        /// MouseOrTouchUp resets shared state.
        /// </summary>
        private void AssociatedObject_TouchLeave(object sender, TouchEventArgs e) {
            DebugLogger(string.Format("TouchLeave"));

            AssociatedObject.ReleaseTouchCapture(e.TouchDevice);
            MouseOrTouchUp();
        }

        private void AssociatedObject_PreviewTouchMove(object sender, TouchEventArgs e) {
            if (!isDragging) {
                return;
            }

            // Only the first finger down steers the window; moves from a second simultaneous
            // finger stop here.
            if (e.TouchDevice != windowTouchDevice) {
                return;
            }

            if (window == null) {
                return;
            }

            DebugLogger(string.Format("PreviewTouchMove"));
            // Position is relative to the element; MouseOrTouchMove converts it to screen
            // coordinates itself.
            Point currentPoint = e.GetTouchPoint(AssociatedObject).Position;
            MouseOrTouchMove(currentPoint);
        }

        private void AssociatedObject_PreviewTouchUp(object sender, TouchEventArgs e) {
            DebugLogger(string.Format("PreviewTouchUp"));

            AssociatedObject.ReleaseTouchCapture(e.TouchDevice);
            MouseOrTouchUp();
        }

        private void AssociatedObject_PreviewTouchDown(object sender, TouchEventArgs e) {
            DebugLogger(string.Format("PreviewTouchDown"));

            // isDragging turns on for every touch down, but the starting point and device come
            // only from the first finger.
            isDragging = true;

            // If there are two and more simultaneous touch points on the screen,
            // the lastPoint will be override by the second touch point
            if (windowTouchDevice == null) {
                windowTouchDevice = e.TouchDevice;

                Point currentTouchPoint = e.GetTouchPoint(AssociatedObject).Position;
                lastPoint = AssociatedObject.PointToScreenWithDpi(currentTouchPoint);

                DebugLogger(string.Format("PreviewTouchDown, currentTouchPoint: {0}", currentTouchPoint));
                DebugLogger(string.Format("PreviewTouchDown, lastPoint: {0}", lastPoint));
            }

            MouseOrTouchDown();

            // Marking the press handled keeps later handlers that skip handled events from acting
            // on it.
            e.Handled = true;
        }
        #endregion

        #region Mouse
        private void AssociatedObject_PreviewMouseMove(object sender, MouseEventArgs e) {
            if (!isDragging) {
                return;
            }

            if (window == null) {
                return;
            }

            DebugLogger(string.Format("PreviewMouseMove"));
            Point currentPoint = e.GetPosition(AssociatedObject);
            MouseOrTouchMove(currentPoint);
        }

        private void AssociatedObject_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            DebugLogger(string.Format("PreviewMouseLeftButtonUp"));

            MouseOrTouchUp();
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            isDragging = true;

            Point currentPoint = e.GetPosition(AssociatedObject);
            lastPoint = AssociatedObject.PointToScreenWithDpi(currentPoint);

            DebugLogger(string.Format("PreviewMouseLeftButtonDown, currentPoint: {0}", currentPoint));
            DebugLogger(string.Format("PreviewMouseLeftButtonDown, lastPoint: {0}", lastPoint));

            // Unlike the touch and stylus paths, the mouse is captured so moves keep arriving
            // after the pointer leaves the element; MouseOrTouchUp releases the capture.
            AssociatedObject.CaptureMouse();
            MouseOrTouchDown();

            e.Handled = true;
        }
        #endregion

        #region Stylus
        /// <summary>
        /// Leaving the element with the stylus ends the drag just as lifting it does.
        /// </summary>
        private void AssociatedObject_StylusLeave(object sender, StylusEventArgs e) {
            DebugLogger(string.Format("StylusLeave"));

            MouseOrTouchUp();
        }

        private void AssociatedObject_PreviewStylusUp(object sender, StylusEventArgs e) {
            DebugLogger(string.Format("PreviewStylusUp"));

            MouseOrTouchUp();
        }

        private void AssociatedObject_PreviewStylusMove(object sender, StylusEventArgs e) {
            if (!isDragging) {
                return;
            }

            if (window == null) {
                return;
            }

            DebugLogger(string.Format("PreviewStylusMove"));
            Point currentPoint = e.GetPosition(AssociatedObject);
            MouseOrTouchMove(currentPoint);
        }

        private void AssociatedObject_PreviewStylusDown(object sender, StylusDownEventArgs e) {
            DebugLogger(string.Format("PreviewStylusDown"));

            isDragging = true;

            Point currentPoint = e.GetPosition(AssociatedObject);
            lastPoint = AssociatedObject.PointToScreenWithDpi(currentPoint);

            DebugLogger(string.Format("PreviewStylusDown, currentStylusPoint: {0}", currentPoint));
            DebugLogger(string.Format("PreviewStylusDown, lastPoint: {0}", lastPoint));

            MouseOrTouchDown();
            e.Handled = true;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// The window is looked up only when none is cached, then the screen comes from
        /// Screen.FromHandle for its handle. The screen is chosen once per press, so a drag cannot
        /// carry the window onto another screen.
        /// </summary>
        private void MouseOrTouchDown() {
            if (window == null) {
                window = Window.GetWindow(AssociatedObject);
            }

            WindowInteropHelper helper = new WindowInteropHelper(window);
            currentScreen = Screen.FromHandle(helper.Handle);
            DebugLogger(string.Format("MouseOrTouchDown, currentScreen: {0}", currentScreen));

            DebugLogger(string.Format("MouseOrTouchDown, window.Left: {0}", window.Left));

            currentScreen.DpiPerMonitorRatio().TryGetValue(DPIKey.DpiX, out DPIXMonitor);
            DebugLogger(string.Format("MouseOrTouchDown, DPIXMonitor: {0}", DPIXMonitor));
            // A zero ratio from the per-monitor lookup is replaced by GraphicsWrapper.DpiXRatio
            // before it is used as a divisor below.
            if (DPIXMonitor == 0) {
                DPIXMonitor = GraphicsWrapper.DpiXRatio;
            }

            // Example: a screen with Bounds.Left 1920 and width 2560 at a ratio of 1.5 gives a
            // left edge of 1280 and a width of about 1706.7 in window units.
            currentScreenLocationWithDPI = new Point(
                currentScreen.Bounds.Left / DPIXMonitor,
                currentScreen.Bounds.Top / DPIXMonitor);
            currentScreenWidthWithDPI = currentScreen.Bounds.Width / DPIXMonitor;

            DebugLogger(string.Format("MouseOrTouchDown, currentScreenLocationWithDPI: {0}", currentScreenLocationWithDPI));
            DebugLogger(string.Format("MouseOrTouchDown, currentScreenWidthWithDPI: {0}", currentScreenWidthWithDPI));
        }

        private void MouseOrTouchMove(Point currentPoint) {
            // The handlers' guards are repeated here because this method also depends on window
            // and on the screen values set by MouseOrTouchDown.
            if (!isDragging) {
                return;
            }

            if (window == null) {
                return;
            }

            var positionAdjustedWithDPI = AssociatedObject.PointToScreenWithDpi(currentPoint);

            DebugLogger(string.Format("MouseOrTouchMove, currentPoint: {0}", currentPoint));
            DebugLogger(string.Format("MouseOrTouchMove, positionAdjustedWithDPI: {0}", positionAdjustedWithDPI));
            DebugLogger(string.Format("MouseOrTouchMove, lastPoint: {0}", lastPoint));

            DebugLogger(string.Format("MouseOrTouchMove, currentScreenLocationWithDPI: {0}", currentScreenLocationWithDPI));
            DebugLogger(string.Format("MouseOrTouchMove, currentScreenWidthWithDPI: {0}", currentScreenWidthWithDPI));

            // Left clamp: a pointer left of the screen, or a window already past its left edge,
            // pins Left to that edge without applying this step's movement. Both clamps test the
            // position left by earlier steps, so a step that carries the window past an edge is
            // corrected on the next move event.
            if (positionAdjustedWithDPI.X < currentScreenLocationWithDPI.X
                || window.Left < currentScreenLocationWithDPI.X) {
                window.Left = currentScreenLocationWithDPI.X;
                // Later deltas are measured from the pointer's current position.
                lastPoint = positionAdjustedWithDPI;

                DebugLogger(string.Format("MouseOrTouchMove, lastPoint: {0}, window.X < screen.X", lastPoint));
                return;
            }

            // Right clamp adds the window width to window.Left. Example: screen 0 to 1280 and
            // width 400; a window whose right side passes 1280 pins Left at 880.
            if (window.Left + window.Width > currentScreenLocationWithDPI.X + currentScreenWidthWithDPI) {
                var leftWithDPI = currentScreenLocationWithDPI.X + currentScreenWidthWithDPI - window.Width;
                window.Left = leftWithDPI;
                lastPoint = positionAdjustedWithDPI;

                DebugLogger(string.Format("MouseOrTouchMove, lastPoint: {0}, window.Right > screen.Right", lastPoint));
                return;
            }

            // Example: with lastPoint.X 500 and the pointer at 530, a window at Left 100 moves to
            // 130; a later move to 470 brings it to 70.
            window.Left += positionAdjustedWithDPI.X - lastPoint.X;

            // Updating lastPoint keeps each delta relative to the previous event, so the deltas
            // add up to the total pointer travel.
            lastPoint = positionAdjustedWithDPI;

            DebugLogger(string.Format("MouseOrTouchMove, lastPoint: {0}", lastPoint));
        }

        /// <summary>
        /// Runs for every up or leave of any input; it releases stylus, touch and mouse capture
        /// together and clears the device and window, so the next press starts fresh. lastPoint and
        /// the screen values stay as they are until the next down overwrites them.
        /// </summary>
        private void MouseOrTouchUp() {
            DebugLogger(string.Format("MouseOrTouchUp"));

            isDragging = false;

            AssociatedObject.ReleaseStylusCapture();
            AssociatedObject.ReleaseAllTouchCaptures();
            AssociatedObject.ReleaseMouseCapture();

            windowTouchDevice = null;
            window = null;
        }
        #endregion

        private void DebugLogger(string msg) {
        }
    }
}
