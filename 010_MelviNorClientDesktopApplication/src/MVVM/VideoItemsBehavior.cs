/*
 * Pans and zooms a video Image whose DataContext is a VideoViewModel from mouse drag, mouse wheel,
 * one-finger touch pan and two-finger pinch. Offsets go out as Vectors in CommandParameter and
 * scale goes to VideoScaleX. Mouse and touch presses load MoveWidth and MoveHeight unscaled as the
 * start offset. Mouse moves publish the start offset plus the drag at once, while touch moves only
 * compute a pending offset that ManipulationDelta publishes when one finger is down. Wheel steps
 * and pinches both go through ChangeScale, which keeps the point under the cursor or gesture
 * centre fixed. The Image's rendered size is pushed to the view model whenever it changes.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.ViewModel;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.MVVM
{
    public class VideoItemsBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// Most handlers reload this from the DataContext; the manipulation handlers use whatever a
        /// touch or earlier event last stored.
        /// </summary>
        VideoViewModel videoVM;

        public static readonly DependencyProperty CommandParameterProperty =
         DependencyProperty.Register("CommandParameter", typeof(Object), typeof(VideoItemsBehavior));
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


        Point m_start;
        /// <summary>
        /// Root-coordinate point of the latest touch down. It is null after a touch up, which stops
        /// TouchMove from updating the pending offset.
        /// </summary>
        Point? currentTouchDownPoint = null;
        private Vector m_startOffset;

        /// <summary>
        /// Scale before the current wheel step or pinch delta; ChangeScale uses it to find where
        /// the anchor point lay before scaling.
        /// </summary>
        double beforeZoomLevel;
        /// <summary>
        /// Scale when the manipulation started; pinch factors are cumulative, so they multiply this
        /// value rather than the latest scale.
        /// </summary>
        double beforeScale;

        /// <summary>
        /// Pending touch pan offset, computed by TouchMove and published only by ManipulationDelta.
        /// </summary>
        double moveWidth;
        double moveHeight;

        Image VideoImageControl;

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseDown;
            this.AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            this.AssociatedObject.MouseUp += AssociatedObject_MouseUp;

            this.AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
            this.AssociatedObject.MouseEnter += new MouseEventHandler(AssociatedObject_MouseEnter);
            this.AssociatedObject.MouseLeave += new MouseEventHandler(AssociatedObject_MouseLeave);
            this.AssociatedObject.ManipulationDelta += AssociatedObject_ManipulationDelta;
            this.AssociatedObject.ManipulationStarting += AssociatedObject_ManipulationStarting;
            this.AssociatedObject.ManipulationStarted += AssociatedObject_ManipulationStarted;
            this.AssociatedObject.ManipulationCompleted += AssociatedObject_ManipulationCompleted;
            this.AssociatedObject.ManipulationInertiaStarting += AssociatedObject_ManipulationInertiaStarting;

            this.AssociatedObject.TouchDown += AssociatedObject_TouchDown;
            this.AssociatedObject.TouchMove += AssociatedObject_TouchMove;
            this.AssociatedObject.TouchUp += AssociatedObject_TouchUp;

            // The associated object must be an Image; for any other element the cast yields null
            // and subscribing to SizeChanged throws.
            VideoImageControl = (object)this.AssociatedObject as Image;
            VideoImageControl.SizeChanged += VideoImageControl_SizeChanged;
        }
        /// <summary>
        /// Number of fingers down: TouchDown raises it, TouchUp lowers it, and a completed
        /// manipulation resets it to 0. ManipulationDelta chooses between pinch and pan from it.
        /// </summary>
        private int touchCount;

        private void AssociatedObject_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            touchCount = 0;
        }

        private void VideoImageControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UIElement grid = sender as UIElement;
            videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;
            // A missing view model just skips the size update.
            if (videoVM == null) return;
            videoVM.ActualRenderedImageSize = new Size(VideoImageControl.ActualWidth, VideoImageControl.ActualHeight);
        }

        private void AssociatedObject_TouchUp(object sender, TouchEventArgs e)
        {
            currentTouchDownPoint = null;
            touchCount--;
        }

        private void AssociatedObject_TouchMove(object sender, TouchEventArgs e)
        {
            {
                if (currentTouchDownPoint != null)
                {
                    // Drag distance from the latest touch down in root coordinates, added to the
                    // offset stored at that touch down.
                    Vector offset = Point.Subtract(e.TouchDevice.GetTouchPoint(null).Position, (Point)currentTouchDownPoint);

                    moveWidth = m_startOffset.X + offset.X;
                    moveHeight = m_startOffset.Y + offset.Y;
                }
            }
        }

        private void AssociatedObject_TouchDown(object sender, TouchEventArgs e)
        {
            // 터치 횟수
            touchCount++;

            UIElement grid = (sender as UIElement);
            videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;
            // A second finger overwrites both the start offset and the touch-down point, so a pan
            // measures from the most recent finger.
            m_startOffset = new Vector(videoVM.MoveWidth, videoVM.MoveHeight);

            currentTouchDownPoint = e.TouchDevice.GetTouchPoint(null).Position;
        }

        private void AssociatedObject_ManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            // DesiredDeceleration is given per millisecond squared, hence each per-second-squared
            // rate is divided by 1000·1000.
            e.TranslationBehavior.DesiredDeceleration = 10.0 * 96.0 / (1000.0 * 1000.0);
            e.ExpansionBehavior.DesiredDeceleration = 0.1 * 96.0 / (1000.0 * 1000.0);
            e.RotationBehavior.DesiredDeceleration = 720.0 / (1000.0 * 1000.0);
            e.Handled = true;
        }

        private void AssociatedObject_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // videoVM must already be set here, normally by the TouchDown that began the gesture.
            beforeScale = videoVM.VideoScaleX;
            e.Handled = true;
        }

        private void AssociatedObject_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            var element = sender as UIElement;
            // Using the element as container puts ManipulationOrigin in the Image's coordinates,
            // the same space the wheel path passes to ChangeScale.
            e.ManipulationContainer = element;
            e.Handled = true;
        }

        private void AssociatedObject_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            Point center = new Point(e.ManipulationOrigin.X, e.ManipulationOrigin.Y);

            // The first inertial delta completes the manipulation, although this delta is still
            // processed below.
            if (e.IsInertial)
            {
                e.Complete();
            }

            if (touchCount == 0) 
                return;

            beforeZoomLevel = videoVM.VideoScaleX;

            // Neither pan nor pinch acts until the cumulative translation reaches 2 units on
            // either axis, so a pinch whose centre barely moves changes nothing.
            if (Math.Abs(e.CumulativeManipulation.Translation.X) < 2  && Math.Abs(e.CumulativeManipulation.Translation.Y) < 2)
            {
                return;
            }

            var Zoomscale = e.CumulativeManipulation.Scale.X;
            if (Zoomscale != 1 && touchCount > 1)
            {
                // Example: a gesture that started at scale 1.5 with a cumulative pinch of 2.5
                // gives 3.75, which is clamped to 3. A pinch of 0.5 from 1.5 gives 0.75, which
                // becomes VideoScaleDefualt when that default is 0.75 or more.
                var ZoomEndScale = Zoomscale * beforeScale;
                Console.WriteLine("scale:{0}", Zoomscale);

                if (ZoomEndScale >= 3)
                {
                    videoVM.VideoScaleX = 3;
                }
                else if (ZoomEndScale <= videoVM.VideoScaleDefualt)
                {
                    videoVM.VideoScaleX = videoVM.VideoScaleDefualt;
                }
                else
                {
                    videoVM.VideoScaleX = ZoomEndScale;
                }

                // Passes the clamped scale. beforeZoomLevel, read above, is the scale before this
                // delta, so the offset shifts by just this step.
                ChangeScale(center, videoVM.VideoScaleX);
            }
            else if (touchCount == 1)
            {
                //Translate
                if (e.Velocities.ExpansionVelocity.Length == 0)
                {
                    // A pan is published only while no expansion is happening and the origin is
                    // off both axes; an origin with X or Y exactly 0 is skipped.
                    if (center.X != 0 && center.Y != 0)
                    {
                        this.CommandParameter = new Vector(moveWidth, moveHeight);
                    }
                }
            }

            e.Handled = true;
        }

        private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                UIElement grid = sender as UIElement;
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
        private double _zoomLevel = 1;
        private double maxZoomLevel = 3.0;
        private TransformGroup _transformGroup = new TransformGroup();
        void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                UIElement targetControl = base.AssociatedObject;

                UIElement grid = sender as UIElement;
                videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;

                beforeZoomLevel = videoVM.VideoScaleX;
                // Same 0.2 step as the pinch clamp: capped at maxZoomLevel, floored at
                // VideoScaleDefualt, and a zero delta counts as zooming out.
                _zoomLevel = beforeZoomLevel;
                _transformGroup = grid.RenderTransform as TransformGroup;
                if (_transformGroup != null)
                {
                    Point zoomCenter = e.GetPosition(targetControl);

                    if (e.Delta > 0)
                    {
                        if (_zoomLevel + 0.2 > maxZoomLevel)
                            _zoomLevel = maxZoomLevel;
                        else
                            _zoomLevel = _zoomLevel + 0.2;
                    }
                    else
                    {
                        if (_zoomLevel - 0.2 <= videoVM.VideoScaleDefualt)
                            _zoomLevel = videoVM.VideoScaleDefualt;
                        else
                            _zoomLevel = _zoomLevel - 0.2;
                    }

                    ChangeScale(zoomCenter, _zoomLevel);
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                App.logger.Error("AssociatedObject_PreviewMouseWheel failed, Exception: " + ex.Message);
            }
        }
        private void AssociatedObject_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (sender as UIElement).ReleaseMouseCapture();
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a press on the Image, which took capture in MouseDown, drags. Unlike the touch
            // path, each move publishes the offset at once and does not negate Y.
            if ((sender as UIElement).IsMouseCaptured)
            {
                Vector offset = Point.Subtract(e.GetPosition(null), m_start);
                Console.WriteLine("offset X:{0}, Y:{1}", offset.X, offset.Y);

                double x = m_startOffset.X + offset.X;
                double y = m_startOffset.Y + offset.Y;
                this.CommandParameter = new Vector(x, y);
            }
        }

        private void AssociatedObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UIElement grid = (sender as UIElement);
                TransformGroup transformGroup = grid.RenderTransform as TransformGroup;
                var yoffset = transformGroup.Children[0];

                videoVM = (VideoViewModel)((FrameworkElement)grid).DataContext;

                m_start = e.GetPosition(null);
                // The start offset is unscaled here: MoveWidth and MoveHeight as they are.
                m_startOffset = new Vector(videoVM.MoveWidth, videoVM.MoveHeight);

                if (e.ClickCount == 2)
                {
                    videoVM.VideoScaleX = videoVM.VideoScaleDefualt;
                    videoVM.MoveWidth = 0;
                    videoVM.MoveHeight = 0;
                    // The double-click reset runs after the start offset was taken, so the offset
                    // is zeroed too and a drag that follows starts from zero offset.
                    m_startOffset = new Vector(0, 0);
                }

                if (e.OriginalSource is Image)
                {
                    e.Handled = true;

                    Mouse.Capture(grid, CaptureMode.SubTree);
                }
            }
            catch (Exception ex)
            {
                App.logger.Error($"AssociatedObject_MouseDown failed, Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Keeps the anchor point fixed: X = MoveWidth + (mouse.X − half width)·(before − new).
        /// Example: a 400×300 image, mouse at (300,150), scale 1 to 1.2 and MoveWidth 0 give xAxis
        /// 100 and X −20, while yAxis 0 leaves Y at MoveHeight. The parameter _zoomLevel hides the
        /// field of the same name.
        /// </summary>
        void ChangeScale(Point mouseCoordinate, double _zoomLevel)
        {
            // 이미지 중간 좌표값
            double imageMainXCoordinate = ((Image)this.AssociatedObject).ActualWidth / 2;
            double imageMainYCoordinate = ((Image)this.AssociatedObject).ActualHeight / 2;

            // 마우스 좌표값 - 이미지 중간 좌표값 계산 (기준)
            double xAxis = mouseCoordinate.X - imageMainXCoordinate;
            double yAxis = mouseCoordinate.Y - imageMainYCoordinate;

            // 기준시 이동 좌표값 계산 => movewidth + 기준좌표값(mouse - image) * 확대전 Scale 값
            double moveX = (xAxis * beforeZoomLevel) + videoVM.MoveWidth;
            double moveY = (yAxis * beforeZoomLevel) + videoVM.MoveHeight;


            // 최종 Move 좌표값 => 1. Scale Size 확대 크기 만큼 X축, Y축 더해주기 2. 확대전 이동 좌표값
            double X = moveX - xAxis * _zoomLevel;
            double Y = moveY - yAxis * _zoomLevel;

            // ChangeScale writes VideoScaleX itself, so a pinch that already set it ends with the
            // same value.
            videoVM.VideoScaleX = _zoomLevel;

            CommandParameter = new Vector(X, Y);
        }
        protected override void OnDetaching()
        {
            // Removes every handler added in OnAttached, plus the Image's SizeChanged handler when
            // the Image was found.
            this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseDown;
            this.AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            this.AssociatedObject.MouseUp -= AssociatedObject_MouseUp;
            this.AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            this.AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
            this.AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
            this.AssociatedObject.ManipulationDelta -= AssociatedObject_ManipulationDelta;
            this.AssociatedObject.ManipulationStarting -= AssociatedObject_ManipulationStarting;
            this.AssociatedObject.ManipulationStarted -= AssociatedObject_ManipulationStarted;
            this.AssociatedObject.ManipulationInertiaStarting -= AssociatedObject_ManipulationInertiaStarting;
            this.AssociatedObject.ManipulationCompleted -= AssociatedObject_ManipulationCompleted;

            this.AssociatedObject.TouchDown -= AssociatedObject_TouchDown;
            this.AssociatedObject.TouchMove -= AssociatedObject_TouchMove;
            this.AssociatedObject.TouchUp -= AssociatedObject_TouchUp;

            if (VideoImageControl != null)
                VideoImageControl.SizeChanged -= VideoImageControl_SizeChanged;

            base.OnDetaching();
        }
    }
}
