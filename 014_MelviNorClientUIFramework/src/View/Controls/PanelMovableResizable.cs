/*
 * Content control that the user drags around inside a parent Canvas by pressing on the template
 * grid named PART_GridForMoving. OnApplyTemplate finds that grid and hooks its mouse events. A
 * left press captures the mouse and records the pointer relative to the canvas. Each move while
 * pressed adds the pointer's travel to Canvas.Left and Canvas.Top, and the release frees the
 * capture and ends the drag. DraggingControl, CurrentMousePosition and parentCanvas carry this
 * state between the three handlers, and Loaded and Unloaded attach and detach the grid handlers.
 */
using log4net;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class PanelMovableResizable : ContentControl
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Name of the template part that acts as the drag handle; the template has to contain a
        /// Grid with this name.
        /// </summary>
        private const string PART_GridForMoving = "PART_GridForMoving";

        private static readonly DependencyProperty ClosePanelCommandProperty =
            DependencyProperty.Register("ClosePanelCommand", typeof(ICommand), typeof(PanelMovableResizable));
        private static readonly DependencyProperty ContentDisplayWidthProperty =
                DependencyProperty.Register(
                    "ContentDisplayWidth",
                    typeof(double),
                    typeof(PanelMovableResizable));
        private static readonly DependencyProperty ContentDisplayHeightProperty =
                DependencyProperty.Register(
                    "ContentDisplayHeight",
                    typeof(double),
                    typeof(PanelMovableResizable));

        /// <summary>
        /// Drag state shared by the mouse handlers: the flag is set on press, the point is the last
        /// pointer position in canvas coordinates, and the canvas is resolved again on each press
        /// from Parent.
        /// </summary>
        private System.Windows.Controls.Grid GridForMoving;
        private bool DraggingControl = false;
        private Point CurrentMousePosition;
        private Canvas parentCanvas;

        static PanelMovableResizable()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PanelMovableResizable), new FrameworkPropertyMetadata(typeof(PanelMovableResizable)));
        }
        /// <summary>
        /// Handlers attached in OnApplyTemplate and on the canvas are removed on unload so the
        /// control does not stay subscribed; the grid's handlers are attached again on load.
        /// </summary>
        public PanelMovableResizable()
        {
            this.Unloaded += PanelMovableResizable_Unloaded;
            this.Loaded += PanelMovableResizable_Loaded;
        }

        private void PanelMovableResizable_Loaded(Object sender, RoutedEventArgs e)
        {
            if (GridForMoving != null)
            {
                // Removing first stops a control that already got its handlers in OnApplyTemplate
                // from being subscribed twice, which would apply each mouse move twice.
                GridForMoving.MouseLeftButtonDown -= GridForMoving_MouseLeftButtonDown;
                GridForMoving.MouseLeftButtonUp -= GridForMoving_MouseLeftButtonUp;
                GridForMoving.MouseMove -= GridForMoving_MouseMove;
                GridForMoving.MouseLeftButtonDown += GridForMoving_MouseLeftButtonDown;
                GridForMoving.MouseLeftButtonUp += GridForMoving_MouseLeftButtonUp;
                GridForMoving.MouseMove += GridForMoving_MouseMove;
            }
        }

        public ICommand ClosePanelCommand
        {
            get { return (ICommand)GetValue(ClosePanelCommandProperty); }
            set { this.SetCurrentValue(ClosePanelCommandProperty, value); }
        }

        public double ContentDisplayWidth
        {
            get { return (double)GetValue(ContentDisplayWidthProperty); }
            // SetCurrentValue changes the effective value without replacing a binding or a local
            // value set on the property.
            set { this.SetCurrentValue(ContentDisplayWidthProperty, value); }
        }

        public double ContentDisplayHeight
        {
            get { return (double)GetValue(ContentDisplayHeightProperty); }
            set { this.SetCurrentValue(ContentDisplayHeightProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // The grid comes from the applied template, so the drag handlers exist only after a
            // template has been applied.
            GridForMoving = this.Template.FindName(PART_GridForMoving, this) as System.Windows.Controls.Grid;
            GridForMoving.MouseLeftButtonDown += GridForMoving_MouseLeftButtonDown;
            GridForMoving.MouseLeftButtonUp += GridForMoving_MouseLeftButtonUp;
            GridForMoving.MouseMove += GridForMoving_MouseMove;           

            base.OnApplyTemplate();
        }

        private void PanelMovableResizable_Unloaded(Object sender, RoutedEventArgs e)
        {      
            if (GridForMoving != null)
            {
                GridForMoving.MouseLeftButtonDown -= GridForMoving_MouseLeftButtonDown;
                GridForMoving.MouseLeftButtonUp -= GridForMoving_MouseLeftButtonUp;
                GridForMoving.MouseMove -= GridForMoving_MouseMove;
            }
            if (parentCanvas != null)
            {
                parentCanvas.SizeChanged -= ParentCanvas_SizeChanged;
            }
        }

        private void GridForMoving_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a direct Canvas parent is accepted; inside any other container the press is
            // only logged and the panel does not move.
            parentCanvas = this.Parent as Canvas;
            if (parentCanvas == null)
            {
                logger.Warn("PanelMovableResizable: User Control MouseLeftButtonDown: no parent canvas");
                return;
            }
            // Removing before adding keeps repeated presses from stacking SizeChanged handlers on
            // the same canvas.
            parentCanvas.SizeChanged -= ParentCanvas_SizeChanged;
            parentCanvas.SizeChanged += ParentCanvas_SizeChanged;

            DraggingControl = true;
            // Capture keeps MouseMove and MouseLeftButtonUp reaching the grid while the pointer
            // runs ahead of the panel or leaves it.
            GridForMoving.CaptureMouse();
            CurrentMousePosition = e.GetPosition(parentCanvas);
            e.Handled = true;
        }

        private void GridForMoving_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is released before the canvas check, so the mouse is freed even when no
            // canvas was found.
            GridForMoving.ReleaseAllTouchCaptures();
            GridForMoving.ReleaseMouseCapture();
            if (parentCanvas == null)
            {
                logger.Warn("PanelMovableResizable: User Control MouseLeftButtonUp: no parent canvas");
                return;
            }
            if (DraggingControl)
            {
                DraggingControl = false;
            }
        }

        private void GridForMoving_MouseMove(object sender, MouseEventArgs e)
        {
            if (!DraggingControl)
            {
                return;
            }
            if (parentCanvas == null)
            {
                logger.Warn("PanelMovableResizable: User Control MouseMove: no parent canvas");
                return;
            }

            // Moves that arrive while the button is up change nothing, but they are still marked
            // handled at the end.
            if (DraggingControl && e.LeftButton == MouseButtonState.Pressed)
            {                
                Point point = e.GetPosition(parentCanvas);
                #region "Determine the position of the control to fit inside canvas"

                // Clamping the pointer to the canvas bounds stops the panel from following a
                // pointer dragged past an edge; for example, an X of -20 becomes 0, so the next
                // delta is measured from the edge.
                if (point.X < 0)
                {
                    point.X = 0;
                }
                else if (point.X > parentCanvas.ActualWidth)
                {
                    point.X = parentCanvas.ActualWidth;
                }
                if (point.Y < 0)
                {
                    point.Y = 0;
                }
                else if (point.Y > parentCanvas.ActualHeight)
                {
                    point.Y = parentCanvas.ActualHeight;
                }
                #endregion

                // Canvas.GetLeft and GetTop return NaN when never set; the move then starts from 0.
                double currentControlLeft = Canvas.GetLeft(this);
                double currentControlTop = Canvas.GetTop(this);
                if (double.IsNaN(currentControlLeft))
                {
                    currentControlLeft = 0;
                }
                if (double.IsNaN(currentControlTop))
                {
                    currentControlTop = 0;
                }

                // The offset is applied only when CanvasHelper.IsObjectOutsideCanvas returns false
                // for this panel.
                if (!MelviNor.Client.UIFramework.Helper.CanvasHelper.IsObjectOutsideCanvas(this))
                {                    
                    // Example: with a last point of (100, 50), the pointer now at (130, 40) and
                    // the panel at Left 200 and Top 80, the panel moves to Left 230 and Top 70.
                    double newPositionOfControlLeft = currentControlLeft + (point.X - CurrentMousePosition.X);
                    double newPositionOfControlTop = currentControlTop + (point.Y - CurrentMousePosition.Y);
                    Canvas.SetLeft(this, newPositionOfControlLeft);
                    Canvas.SetTop(this, newPositionOfControlTop);
                }
                // Stored even when the move was skipped, so the skipped travel is not replayed on
                // the next event.
                CurrentMousePosition = point;               
            }
            e.Handled = true;
        }

        private void ParentCanvas_SizeChanged(Object sender, SizeChangedEventArgs e)
        {
            // Runs the same canvas check whenever the canvas is resized; its result is not used
            // here.
            MelviNor.Client.UIFramework.Helper.CanvasHelper.IsObjectOutsideCanvas(this);
        }
    }
}
