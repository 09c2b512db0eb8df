using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
    /// <summary>
    /// Base of the animations that move content in or out of a container; DurationValue is the
    /// length of one run.
    /// </summary>
    public abstract class ContentAnimation : Animatable
    {
        public static readonly DependencyProperty DurationValueProperty =
            DependencyProperty.Register("DurationValue", typeof(Duration), typeof(ContentAnimation), new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(300))));

        public Duration DurationValue
        {
            get { return (Duration)GetValue(DurationValueProperty); }
            set { SetValue(DurationValueProperty, value); }
        }

        /// <summary>
        /// Puts the element back in the state it has before an In animation.
        /// </summary>
        public abstract void Reset(UIElement element);

        public abstract void BeginAnimation(FrameworkElement container, FrameworkElement element, ContentAnimationType type, EventHandler whenDone = null);

        protected DoubleAnimation CreateAnimation(double from, double to, EventHandler whenDone = null)
        {
            return CreateAnimation(from, to, DurationValue, whenDone);
        }

        protected DoubleAnimation CreateAnimation(double from, double to, Duration duration, EventHandler whenDone = null)
        {
            var animation = new DoubleAnimation(from, to, duration);
            if (whenDone != null)
            {
                animation.Completed += whenDone;
            }

            return animation;
        }
    }
}
