/*
 * Gives a ScrollViewer writable attached VerticalOffset and HorizontalOffset properties whose
 * change callbacks call ScrollToVerticalOffset or ScrollToHorizontalOffset, since the
 * ScrollViewer's own offset properties are read-only and cannot be animated. AnimateScroll runs a
 * DoubleAnimation on one of these attached properties, so every animated frame scrolls the viewer.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MelviNor.Client.UIFramework.Behaviors
{
    /// <summary>
    /// Currently the value binding may not work for scrolling down
    /// </summary>
    public class ScrollViewerBehavior
    {
        /// <summary>
        /// Default 0.0; on any element other than a ScrollViewer the value is stored but nothing
        /// scrolls.
        /// </summary>
        public static DependencyProperty HorizontalOffsetProperty =
                DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(ScrollViewerBehavior), new UIPropertyMetadata(0.0, OnHorizontalOffsetChanged));

        public static DependencyProperty VerticalOffsetProperty =
                DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(ScrollViewerBehavior), new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));


        public static void SetVerticalOffset(FrameworkElement target, double value)
        {
            target.SetValue(VerticalOffsetProperty, value);
        }

        /// <summary>
        /// Returns the last value set or animated on the attached property, not the viewer's live
        /// position, so it can differ after the user scrolls by hand.
        /// </summary>
        public static double GetVerticalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(VerticalOffsetProperty);
        }


        private static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }


        public static void SetHorizontalOffset(FrameworkElement target, double value)
        {
            target.SetValue(HorizontalOffsetProperty, value);
        }

        public static double GetHorizontalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(HorizontalOffsetProperty);
        }

        private static void OnHorizontalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
        }


        public enum Direction
        {
            Vertical,
            Horizontal
        }


        /// <summary>
        /// Animates from one offset to another over duration along the chosen direction; a null
        /// easingFunction leaves the default linear interpolation. Returns the duration passed in.
        /// </summary>
        public static TimeSpan AnimateScroll(ScrollViewer target, double from, double to, TimeSpan duration, IEasingFunction easingFunction, Direction direction, EventHandler completed = null)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = from;
            animation.To = to;
            if (easingFunction != null)
            {
                animation.EasingFunction = easingFunction;
            }
            animation.Duration = duration;

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(animation);

            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(direction == Direction.Vertical ? ScrollViewerBehavior.VerticalOffsetProperty : ScrollViewerBehavior.HorizontalOffsetProperty));

            storyboard.Completed += (object t, EventArgs a) =>
            {
                // Removing the storyboard returns the attached property to its earlier base value,
                // so the offset is then set to `to` locally; otherwise the change callback would
                // scroll back to that earlier value. The caller's completed handler runs last.
                storyboard.Remove(target);
                switch (direction)
                {
                    case Direction.Vertical:
                        SetVerticalOffset(target, to);
                        break;
                    case Direction.Horizontal:
                        SetHorizontalOffset(target, to);
                        break;
                }
                completed?.Invoke(t, a);
            };

            if (storyboard.CanFreeze)
                storyboard.Freeze();
            storyboard.Begin();

            return duration;
        }
    }
}
