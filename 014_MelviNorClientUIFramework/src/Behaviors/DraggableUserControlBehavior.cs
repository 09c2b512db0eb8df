using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.UIFramework.Behaviors
{
    /// <summary>
    /// Behaviour for User Controll dragging after Canvas.
    /// </summary>
    public class DraggableUserControlBehavior : Behavior<FrameworkElement>
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private bool DraggingControl;
        private Point CurrentMousePosition;

        private Canvas parentCanvas;

        protected sealed override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.MouseLeftButtonDown += HostControl_MouseLeftButtonDown;
            this.AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
            this.AssociatedObject.MouseMove += AssociatedObject_MouseMove;
        }

        protected sealed override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.MouseLeftButtonDown -= HostControl_MouseLeftButtonDown;
            this.AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;
            this.AssociatedObject.MouseMove -= AssociatedObject_MouseMove;

            // parentCanvas is set only by a press, so it is still null if the control was never
            // clicked.
            if ( parentCanvas != null )
            {
                parentCanvas.SizeChanged -= ParentCanvas_SizeChanged;
            }
        }

        #region UI EventHandlers

        private void HostControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Get the parent canvas
            parentCanvas = this.AssociatedObject.Parent as Canvas;

            // Only a direct Canvas parent is used, because Canvas.Left and Canvas.Top have no
            // effect under any other parent.
            if ( parentCanvas == null )
            {
                logger.Warn("User Control MouseLeftButtonDown: no parent canvas");
                return;
            }

            // Add event so that if size of canvas will be change and UserControl will fall outside of canvas we should clamp it inside of canvas
            parentCanvas.SizeChanged -= ParentCanvas_SizeChanged;
            // The removal on the line above keeps a single subscription, however many presses
            // happen.
            parentCanvas.SizeChanged += ParentCanvas_SizeChanged;

            // Start dragging process
            DraggingControl = true;
            this.AssociatedObject.CaptureMouse();

            // The pointer is tracked in canvas coordinates, so each move measures against the same
            // frame while the control itself shifts.
            CurrentMousePosition = e.GetPosition(parentCanvas);

            // Marking the press handled stops ancestors, such as an element with
            // WindowDragBehavior, from also acting on it.
            e.Handled = true;
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.AssociatedObject.ReleaseAllTouchCaptures();
            this.AssociatedObject.ReleaseMouseCapture();

            if ( parentCanvas == null )
            {
                logger.Warn("User Control MouseLeftButtonUp: no parent canvas");
                return;
            }

            if ( DraggingControl )
            {
                DraggingControl = false;
            }
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            // If we are not on User Control then we are not dragging user control
            if ( !DraggingControl ) return;

            // If we dont have reference to parentCanvas then we cannot to dragging control
            if ( parentCanvas == null )
            {
                logger.Warn("User Control MouseMove: no parent canvas");
                return;
            }

            // The control moves only while the button is still held. The mouse capture delivers a
            // release outside the control, which clears DraggingControl.
            if ( DraggingControl && e.LeftButton == MouseButtonState.Pressed )
            {
                Point diff = e.GetPosition(parentCanvas);

                // The pointer is clamped to the canvas bounds, so the offset stops growing once
                // the pointer leaves. Example: width 400, last X 390, pointer at 450, so X becomes
                // 400 and the control moves 10.
                if ( diff.X < 0 )
                {
                    diff.X = 0;
                }
                else if ( diff.X > parentCanvas.ActualWidth )
                {
                    diff.X = parentCanvas.ActualWidth;
                }

                if ( diff.Y < 0 )
                {
                    diff.Y = 0;
                }
                else if ( diff.Y > parentCanvas.ActualHeight )
                {
                    diff.Y = parentCanvas.ActualHeight;
                }

                // Unset Canvas.Left and Canvas.Top read as NaN; the move then starts from 0.
                var left = Canvas.GetLeft(this.AssociatedObject);
                var top = Canvas.GetTop(this.AssociatedObject);
                if ( double.IsNaN(left) )
                {
                    left = 0;
                }
                if ( double.IsNaN(top) )
                {
                    top = 0;
                }

                // Check wether we can move our control outside canvas or not?
                if ( !CanvasHelper.IsObjectOutsideCanvas(this.AssociatedObject) )
                {
                    // New position is the old one plus the pointer movement. Example: Left 100,
                    // last X 50, now 65, so Left becomes 115.
                    Canvas.SetLeft(this.AssociatedObject, left + diff.X - CurrentMousePosition.X);
                    Canvas.SetTop(this.AssociatedObject, top + diff.Y - CurrentMousePosition.Y);
                }

                // This is updated even when the move was skipped, so the next offset starts from
                // the current pointer.
                CurrentMousePosition = diff;
            }
            e.Handled = true;
        }

        #endregion UI EventHandlers

        #region Validate UserControl position

        private void ParentCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The handler is subscribed on the first press and kept until detaching, so it runs on
            // every later resize.
            CanvasHelper.IsObjectOutsideCanvas(this.AssociatedObject);
        }

        #endregion Validate UserControl position
    }
}
