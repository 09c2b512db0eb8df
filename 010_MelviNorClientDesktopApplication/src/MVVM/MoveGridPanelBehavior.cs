/*
 * Pans and zooms a video panel whose DataContext is a VideoViewModel by writing an offset Vector
 * into CommandParameter. Hovering toggles the view model's InformationIsOpen. A left press on an
 * Image inside the panel captures the mouse and records the press point and the current offset.
 * Moves while captured add the drag distance to that offset, with Y negated. The wheel steps
 * VideoScaleX by 0.2 between VideoScaleDefualt and 3.0 and shifts the offset so the point under
 * the cursor stays put. The press and each wheel step refresh videoVM and m_startOffset, and
 * MouseMove reuses what they stored.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;
using MelviNor.Client.Desktop.Application.MVVM;
using MelviNor.Client.Desktop.Application.ViewModel;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.MVVM
{
    public class MoveGridPanelBehavior : Behavior<UIElement>
    {
        public static readonly DependencyProperty CommandParameterProperty =
         DependencyProperty.Register("CommandParameter", typeof(Object), typeof(MoveGridPanelBehavior));
        public Object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Press position in root coordinates, the reference point for every later drag move.
        /// </summary>
        Point m_start;
        /// <summary>
        /// Offset at the start of a drag, in scaled units: MoveWidth and MoveHeight multiplied by
        /// VideoScaleX.
        /// </summary>
        private Vector m_startOffset;
        VideoViewModel videoVM;

        /// <summary>
        /// Working zoom level, reloaded from VideoScaleX on every wheel event before ChangeScale
        /// steps it.
        /// </summary>
        private double _zoomLevel = 1;
        private double maxZoomLevel = 3.0;
        TransformGroup _transformGroup = new TransformGroup();

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseDown;
            this.AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            this.AssociatedObject.MouseUp += AssociatedObject_MouseUp;
            this.AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
            this.AssociatedObject.MouseEnter += new MouseEventHandler(AssociatedObject_MouseEnter);
            this.AssociatedObject.MouseLeave += new MouseEventHandler(AssociatedObject_MouseLeave);
        }
        void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                UIElement grid = sender as UIElement;
                // Any failure here, such as a DataContext that is not a VideoViewModel, is
                // swallowed, so hovering never throws.
                videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;
                videoVM.InformationIsOpen = false;
            }
            catch { }
        }
        void AssociatedObject_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                UIElement grid = sender as UIElement;
                videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;
                videoVM.InformationIsOpen = true;
            }
            catch { }
        }
        private void AssociatedObject_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (sender as UIElement).ReleaseMouseCapture();
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a drag that began on an Image, where MouseDown took capture, moves the panel.
            if ((sender as UIElement).IsMouseCaptured)
            {
                // Positions are measured against the root rather than the panel, so the panel's
                // own movement under the pointer does not feed back into the offset.
                Vector offset = Point.Subtract(e.GetPosition(null), m_start);
                Console.WriteLine("offset X:{0}, Y:{1}", offset.X, offset.Y);

                double x = m_startOffset.X + offset.X;
                // Y is negated on output: a start offset of (10,20) and a drag of (5,5) give a
                // parameter of (15,-25).
                double y = -(m_startOffset.Y + offset.Y);
                CommandParameter = new Vector(x, y );
                Console.WriteLine("CommandParameter X:{0}, Y:{1}", m_startOffset.X + offset.X, m_startOffset.Y + offset.Y);
            }
        }
        
        private void AssociatedObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UIElement grid = (sender as UIElement);
                // The panel's RenderTransform must be a TransformGroup with at least one child.
                // Otherwise the access below throws, the error is logged and no drag starts.
                TransformGroup transformGroup = grid.RenderTransform as TransformGroup;
                var yoffset = transformGroup.Children[0];

                videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;

                // The reset on a double click is applied before m_start and m_startOffset are
                // taken, so a drag that follows in the same press starts from the reset
                // offset.
                if (e.ClickCount == 2)
                {
                    videoVM.VideoScaleX = videoVM.VideoScaleDefualt;
                    videoVM.MoveWidth = 0;
                    videoVM.MoveHeight = 0;
                }

                m_start = e.GetPosition(null);
                // Example: MoveWidth 10 and MoveHeight 5 at VideoScaleX 2 give a start offset of
                // (20,10).
                m_startOffset = new Vector(videoVM.MoveWidth * videoVM.VideoScaleX, videoVM.MoveHeight * videoVM.VideoScaleX);

                if (e.OriginalSource is Image)
                {
                    // Marking the press handled and capturing with SubTree keeps mouse moves
                    // coming to the panel even outside it, until MouseUp releases capture.
                    e.Handled = true;

                    Mouse.Capture(grid, CaptureMode.SubTree);
                }
            }
            catch (Exception ex)
            {
                App.logger.Error($"AssociatedObject_MouseDown failed, Exception: {ex.Message}");
            }
        }
        void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                UIElement targetControl = base.AssociatedObject;

                UIElement grid = sender as UIElement;
                videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;

                _zoomLevel = videoVM.VideoScaleX;

                _transformGroup = grid.RenderTransform as TransformGroup;
                if (_transformGroup != null)
                {
                    Point zoomCenter = e.GetPosition(targetControl);

                    ChangeScale(zoomCenter, e.Delta);
                }
                // The wheel event is consumed whether or not a zoom happened.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                App.logger.Error("AssociatedObject_PreviewMouseWheel failed, Exception: " + ex.Message);
            }
        }
        
        void ChangeScale(Point center, int delta)
        {
            var originalZoomLevel = _zoomLevel;
            // Steps by 0.2. From 2.9, zooming in gives 3.0 because 3.1 exceeds the cap. From 1.1
            // with a default of 1, zooming out gives 1 because 0.9 falls below it. A delta of zero
            // takes the zoom-out branch.
            if (delta > 0)
            {
                if (_zoomLevel + 0.2 > maxZoomLevel)
                    _zoomLevel = maxZoomLevel;
                else
                    _zoomLevel = _zoomLevel + 0.2;
            }
            else
            {
                if ((_zoomLevel - 0.2) <= videoVM.VideoScaleDefualt)
                    _zoomLevel = videoVM.VideoScaleDefualt;
                else
                    _zoomLevel = _zoomLevel - 0.2;
            }
            videoVM.VideoScaleX = _zoomLevel;

            var x = center.X;
            var y = center.Y;

            // When the cursor sits exactly at the image centre for the new zoom, the offset is
            // left unchanged.
            if (videoVM.ImageWidth / 2 == x / _zoomLevel && videoVM.ImageHeight / 2 == y / _zoomLevel)
                return;

            // Both lines reduce to (new − old)·(half size − cursor), with Y negated. Width 200, x
            // 50 and zoom 1 to 1.2 give Xoffset 0.2·50 = 10. Height 100 and y 20 give Yoffset
            // −0.2·30 = −6.
            var Yoffset = videoVM.ImageHeight * -_zoomLevel / 2 - y * -_zoomLevel - (videoVM.ImageHeight / 2 - y) * -originalZoomLevel;
            var Xoffset = videoVM.ImageWidth * _zoomLevel / 2 - x * _zoomLevel - (videoVM.ImageWidth / 2 - x) * originalZoomLevel;

            // VideoScaleX already holds the new zoom, so the base offset is scaled by it. This
            // also replaces the start offset of any drag in progress.
            m_startOffset = new Vector(videoVM.MoveWidth * videoVM.VideoScaleX, videoVM.MoveHeight * videoVM.VideoScaleX);

            double xOffset = m_startOffset.X + Xoffset;
            double yOffset = m_startOffset.Y + Yoffset;
            this.CommandParameter = new Vector(xOffset, yOffset);

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribes the six handlers added in OnAttached.
            this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseDown;
            this.AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            this.AssociatedObject.MouseUp -= AssociatedObject_MouseUp;
            this.AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            this.AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
            this.AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
        }
    }
}
