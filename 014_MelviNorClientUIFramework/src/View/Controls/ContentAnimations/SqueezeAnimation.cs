/*
 * Squeezes content in or out by animating one scale factor of a ScaleTransform about a
 * configurable pivot, and shows or hides the element through Opacity around the animation. The
 * incoming path runs two chained half-duration animations, and the second starts from the first
 * one's completion callback. The outgoing path runs a single half-duration animation and hides the
 * element when it ends. Direction picks the scaled axis, and Origin sets the pivot's position
 * along it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
  public class SqueezeAnimation : ContentAnimation
  {
    public static readonly DependencyProperty DirectionProperty =
      DependencyProperty.Register("Direction", typeof(SqueezeAnimationDirectionType), typeof(SqueezeAnimation), new PropertyMetadata(SqueezeAnimationDirectionType.Vertical));

    public SqueezeAnimationDirectionType Direction
    {
      get { return (SqueezeAnimationDirectionType)GetValue(DirectionProperty); }
      set { SetValue(DirectionProperty, value); }
    }

    /// <summary>
    /// Pivot position along the squeezed axis in RenderTransformOrigin's relative units, where 0 is
    /// the top or left edge and 1 the bottom or right. The default 0.5 squeezes toward the middle.
    /// </summary>
    public static readonly DependencyProperty OriginProperty =
      DependencyProperty.Register("Origin", typeof(double), typeof(SqueezeAnimation), new PropertyMetadata(0.5));

    public double Origin
    {
      get { return (double)GetValue(OriginProperty); }
      set { SetValue(OriginProperty, value); }
    }

    public SqueezeAnimation() : base() { }

    protected override Freezable CreateInstanceCore()
    {
      return new SqueezeAnimation();
    }

    /// <summary>
    /// Leaves the element hidden, with an identity scale and a top-left origin. BeginAnimation sets
    /// its own origin and opacity, so this state only matters until an animation starts.
    /// </summary>
    public override void Reset(UIElement element)
    {
      var scaleTransform = new ScaleTransform();
      element.RenderTransform = scaleTransform;
      element.RenderTransformOrigin = new Point(0, 0);
      element.Opacity = 0;
    }

    public override void BeginAnimation(FrameworkElement container, FrameworkElement element, ContentAnimationType type, EventHandler whenDone = null)
    {
      ScaleTransform contentTransform = new ScaleTransform();
      element.RenderTransform = contentTransform;
      // Each leg lasts half of DurationValue. With 400 ms, every CreateAnimation call below runs
      // for 200 ms, so In takes 400 ms over two legs and Out only 200 ms.
      var halfDuration = new TimeSpan(DurationValue.TimeSpan.Ticks / 2);

      switch (Direction)
      {
        #region BiDirections

        case SqueezeAnimationDirectionType.Vertical:

          element.RenderTransformOrigin = new Point(.5, Origin);

          switch (type)
          {
            case ContentAnimationType.In:

              // The first leg runs from -1 to 0 while the element is invisible. Only when it
              // completes does the element become visible and unfold from 0 to full size, and that
              // second leg carries whenDone.
              element.Opacity = 0;

              contentTransform.BeginAnimation(ScaleTransform.ScaleYProperty, CreateAnimation(-1, 0, halfDuration, (t, a) =>
              {
                element.Opacity = 1;
                contentTransform.BeginAnimation(ScaleTransform.ScaleYProperty, CreateAnimation(0, 1, halfDuration, whenDone));
              }));

              break;
            case ContentAnimationType.Out:

              element.Opacity = 1;

              // whenDone is checked for null here because it is invoked directly, after hiding the
              // element, once the collapse to 0 finishes.
              contentTransform.BeginAnimation(ScaleTransform.ScaleYProperty, CreateAnimation(1, 0, halfDuration, (t, a) =>
              {
                element.Opacity = 0;
                if (whenDone != null) whenDone(t, a);
              }));

              break;
          }

          break;
        case SqueezeAnimationDirectionType.Horizontal:

          element.RenderTransformOrigin = new Point(Origin, .5);

          switch (type)
          {
            case ContentAnimationType.In:

              element.Opacity = 0;

              // Same two-leg sequence as the vertical case, applied to ScaleX around the
              // horizontal pivot.
              contentTransform.BeginAnimation(ScaleTransform.ScaleXProperty, CreateAnimation(-1, 0, halfDuration, (t, a) =>
              {
                element.Opacity = 1;
                contentTransform.BeginAnimation(ScaleTransform.ScaleXProperty, CreateAnimation(0, 1, halfDuration, whenDone));
              }));

              break;
            case ContentAnimationType.Out:
              element.Opacity = 1;
              contentTransform.BeginAnimation(ScaleTransform.ScaleXProperty, CreateAnimation(1, 0, halfDuration, (t, a) =>
              {
                element.Opacity = 0;
                if (whenDone != null) whenDone(t, a);
              }));
              break;
          }

          break;

        #endregion

      }
    }
  }
}
