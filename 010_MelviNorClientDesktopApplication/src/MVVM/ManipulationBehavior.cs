/*
 * Turns touch drags and pinches on the attached element into a pan offset Vector, which it writes
 * to the CommandParameter dependency property. It reads zoom and size state from the element's
 * VideoViewModel and writes the clamped zoom back to VideoScaleX. TouchDown fetches the view model
 * and records the start point, and TouchMove turns finger travel into a pending pan offset.
 * ManipulationDelta then either publishes that pan or, when pinching, computes an offset anchored
 * at the pinch point. The manipulation handlers read videoVM, which only TouchDown assigns, so a
 * touch must land before they run.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.MVVM
{
    public class ManipulationBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// Manipulation origin from the latest delta; the pan branch publishes only when both
        /// coordinates are nonzero.
        /// </summary>
        private Point center;
        private VideoViewModel videoVM;
        /// <summary>
        /// Zoom at the start of the current delta event, used as the old zoom in the anchoring
        /// formula.
        /// </summary>
        private double beforZoomLevel;
        /// <summary>
        /// Pan offset scaled by zoom; TouchDown stores MoveHeight positive, while the pinch branch
        /// stores it negated.
        /// </summary>
        private Vector m_startOffset;
        /// <summary>
        /// Null while no finger is down; TouchMove updates the pending pan only while this holds a
        /// value.
        /// </summary>
        private Point? currentTouchDownPoint;
        /// <summary>
        /// Zoom captured when the manipulation starts; the cumulative pinch scale multiplies this
        /// value, not the per-event zoom.
        /// </summary>
        private double beforeScale;
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        /// <summary>
        /// Pending pan offset computed by TouchMove and published by ManipulationDelta.
        /// </summary>
        private double moveWidth;
        private double moveHeight;

        public static readonly DependencyProperty CommandParameterProperty
          = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ManipulationBehavior),
          new PropertyMetadata(null));
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.ManipulationDelta += AssociatedObject_ManipulationDelta;
            this.AssociatedObject.ManipulationStarting += AssociatedObject_ManipulationStarting;
            this.AssociatedObject.ManipulationStarted += AssociatedObject_ManipulationStarted;
            this.AssociatedObject.ManipulationInertiaStarting += AssociatedObject_ManipulationInertiaStarting;
            this.AssociatedObject.TouchDown += AssociatedObject_TouchDown;
            this.AssociatedObject.TouchMove += AssociatedObject_TouchMove;
            this.AssociatedObject.TouchUp += AssociatedObject_TouchUp;
        }
        private void AssociatedObject_TouchUp(object sender, TouchEventArgs e)
        {
            currentTouchDownPoint = null;
        }
        private void AssociatedObject_ManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            // DesiredDeceleration is in DIPs per squared millisecond, so 10 inches per second
            // squared becomes 10 * 96 / 1,000,000. Expansion uses 0.1 inches and rotation 720
            // degrees per second squared.
            e.TranslationBehavior.DesiredDeceleration = 10.0 * 96.0 / (1000.0 * 1000.0);
            e.ExpansionBehavior.DesiredDeceleration = 0.1 * 96.0 / (1000.0 * 1000.0);
            e.RotationBehavior.DesiredDeceleration = 720.0 / (1000.0 * 1000.0);

            e.Handled = true;
        }
        private void AssociatedObject_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            beforeScale = videoVM.VideoScaleX;
            e.Handled = true;
        }
        private void AssociatedObject_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            var targetElement = sender as UIElement;
            // With the element as its own container, origins and translations come in its
            // coordinates, and these are then compared with ImageWidth and ImageHeight.
            e.ManipulationContainer = targetElement;
            e.Handled = true;
        }

        private void AssociatedObject_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
          
            center = new Point(e.ManipulationOrigin.X, e.ManipulationOrigin.Y);
            // Completing on the first inertial delta ends the manipulation, so no inertia carries
            // on after this event.
            if (e.IsInertial)
                e.Complete();

            beforZoomLevel = videoVM.VideoScaleX;


            // Movements under 2 units on both axes return without setting e.Handled, so a pinch
            // whose centre stays still is ignored too.
            if (Math.Abs(e.CumulativeManipulation.Translation.X) < 2 && Math.Abs(e.CumulativeManipulation.Translation.Y) < 2)
                return;

            double scale = e.CumulativeManipulation.Scale.X;
            if (scale != 1.0)
            {
                // Example: beforeScale 1.5 with cumulative scale 2.5 gives 3.75, which is clamped
                // to 3; results at or below VideoScaleDefualt are set to it.
                double afterScale = scale * beforeScale;
                Console.WriteLine("scale:{0}", scale);
                if (afterScale >= 3)
                    videoVM.VideoScaleX = 3.0;
                else if (afterScale <= videoVM.VideoScaleDefualt)
                    videoVM.VideoScaleX = videoVM.VideoScaleDefualt;
                else
                    videoVM.VideoScaleX = afterScale;

                // Each term reduces to the origin's distance from the image centre times (new zoom
                // minus old zoom). With ImageWidth 800, center.X 200 and zoom going from 1 to 2,
                // deltaDstanceX is (400 - 200) * (2 - 1) = 200. The Y term uses the opposite sign
                // of that distance.
                var deltaDstanceY = -videoVM.ImageHeight * videoVM.VideoScaleX / 2 + center.Y * videoVM.VideoScaleX + (videoVM.ImageHeight / 2 - center.Y) * beforZoomLevel;
                var deltaDstanceX = videoVM.ImageWidth * videoVM.VideoScaleX / 2 - center.X * videoVM.VideoScaleX - (videoVM.ImageWidth / 2 - center.X) * beforZoomLevel;
                // Replaces the TouchDown offset with the current MoveWidth and negated MoveHeight
                // at the new zoom.
                m_startOffset = new Vector(videoVM.MoveWidth * videoVM.VideoScaleX, -videoVM.MoveHeight * videoVM.VideoScaleX);
                double zoomMoveWidth = m_startOffset.X + deltaDstanceX;
                double zoomMoveHeight = m_startOffset.Y + deltaDstanceY;
                CommandParameter = new Vector(zoomMoveWidth, zoomMoveHeight);
            }
            else
            {
                // Pure pan: publishes the offset last computed by TouchMove.
                if (center.X != 0 && center.Y != 0)
                {
                    CommandParameter = new Vector(moveWidth, moveHeight);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Euclidean distance; for (0,0) and (3,4) it returns 5.
        /// </summary>
        public double GetDistanceBetweenPoints(Point p, Point q)
        {
            double a = p.X - q.X;
            double a_sq = a * a;

            double b;
            double b_sq = (b = p.Y - q.Y) * b;

            return Math.Sqrt(a_sq + b_sq);
        }
       
        void AssociatedObject_TouchDown(object sender, TouchEventArgs e)
        {
            var targetElement = sender as UIElement;
            // The cast throws InvalidCastException if the DataContext is not a VideoViewModel.
            videoVM = (VideoViewModel)((FrameworkElement)targetElement).DataContext;

            m_startOffset = new Vector(videoVM.MoveWidth * videoVM.VideoScaleX, videoVM.MoveHeight * videoVM.VideoScaleX);
            // TouchMove reads positions the same way, so subtracting the two gives the finger
            // travel.
            currentTouchDownPoint = e.TouchDevice.GetTouchPoint(null).Position;
        }

        void AssociatedObject_TouchMove(object sender, TouchEventArgs e)
        {
            if (currentTouchDownPoint.HasValue)
            {
                Point currentPoint = e.TouchDevice.GetTouchPoint(null).Position;
                var delta = Point.Subtract(currentPoint, currentTouchDownPoint.Value);

                moveWidth = m_startOffset.X + delta.X;
                // Height is negated, so a start offset Y of 10 and travel of 5 gives moveHeight
                // -15.
                moveHeight = -(m_startOffset.Y + delta.Y);

            }
        }
        /// <summary>
        /// Removes every handler that OnAttached added.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.ManipulationDelta -= AssociatedObject_ManipulationDelta;
            this.AssociatedObject.ManipulationStarting -= AssociatedObject_ManipulationStarting;
            this.AssociatedObject.ManipulationStarted -= AssociatedObject_ManipulationStarted;
            this.AssociatedObject.ManipulationInertiaStarting -= AssociatedObject_ManipulationInertiaStarting;
            this.AssociatedObject.TouchDown -= AssociatedObject_TouchDown;
            this.AssociatedObject.TouchMove -= AssociatedObject_TouchMove;
            this.AssociatedObject.TouchUp -= AssociatedObject_TouchUp;
        }
    }
    
}
