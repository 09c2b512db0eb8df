using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Busy indicator: an open ring that turns while IsActive and is hidden otherwise.
    /// </summary>
    public class ProgressRing : Control
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(ProgressRing), new PropertyMetadata(true, OnIsActiveChanged));

        private readonly RotateTransform rotation = new RotateTransform();

        public ProgressRing()
        {
            var ring = new Ellipse
            {
                Width = 40,
                Height = 40,
                StrokeThickness = 4,
                StrokeDashArray = new DoubleCollection { 6, 3 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotation,
            };
            ring.SetBinding(Shape.StrokeProperty, new System.Windows.Data.Binding("Foreground") { Source = this });

            var template = new ControlTemplate(typeof(ProgressRing));
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentProperty, ring);
            template.VisualTree = presenter;
            Template = template;
            Foreground = Brushes.Gray;

            Loaded += (sender, e) => Update();
            Unloaded += (sender, e) => rotation.BeginAnimation(RotateTransform.AngleProperty, null);
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ProgressRing)d).Update();
        }

        private void Update()
        {
            if (IsActive)
            {
                Opacity = 1;
                var turn = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1))) { RepeatBehavior = RepeatBehavior.Forever };
                rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
            }
            else
            {
                Opacity = 0;
                rotation.BeginAnimation(RotateTransform.AngleProperty, null);
            }
        }
    }
}
