using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MelviNor.Client.UIFramework.Utilities
{
    /// <summary>
    /// Animates a Matrix by moving each of its six members linearly from From to To.
    /// </summary>
    public class LinearMatrixAnimation : MatrixAnimationBase
    {
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(Matrix?), typeof(LinearMatrixAnimation), new PropertyMetadata(null));

        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(Matrix?), typeof(LinearMatrixAnimation), new PropertyMetadata(null));

        public Matrix? From
        {
            get { return (Matrix?)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public Matrix? To
        {
            get { return (Matrix?)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        public static LinearMatrixAnimation CreateAnimation(Matrix from, Matrix to, Duration duration, EventHandler whenDone = null)
        {
            var animation = new LinearMatrixAnimation { From = from, To = to, Duration = duration };
            if (whenDone != null)
            {
                animation.Completed += whenDone;
            }

            return animation;
        }

        protected override Matrix GetCurrentValueCore(Matrix defaultOriginValue, Matrix defaultDestinationValue, AnimationClock animationClock)
        {
            Matrix from = From ?? defaultOriginValue;
            Matrix to = To ?? defaultDestinationValue;
            double progress = animationClock.CurrentProgress ?? 0.0;

            return new Matrix(
                from.M11 + (to.M11 - from.M11) * progress,
                from.M12 + (to.M12 - from.M12) * progress,
                from.M21 + (to.M21 - from.M21) * progress,
                from.M22 + (to.M22 - from.M22) * progress,
                from.OffsetX + (to.OffsetX - from.OffsetX) * progress,
                from.OffsetY + (to.OffsetY - from.OffsetY) * progress);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new LinearMatrixAnimation();
        }
    }
}
