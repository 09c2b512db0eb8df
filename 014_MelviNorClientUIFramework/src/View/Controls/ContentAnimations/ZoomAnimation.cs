/*
 * Zooms content in or out by animating a MatrixTransform between the identity matrix and either an
 * enlarged or a shrunk matrix, optionally fading opacity alongside. Direction and whether the
 * content enters or leaves pick the pair. ZoomIn brings content down from the enlarged matrix and
 * sends it out to the shrunk one, and ZoomOut does the reverse. The shrunk matrix collapses the
 * element to a point at its center, or fits it into the Origin rectangle. The enlarged one scales
 * by ScaleFrom about the element's center.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
  public class ZoomAnimation : ContentAnimation
  {
    public static readonly DependencyProperty DirectionProperty =
      DependencyProperty.RegisterAttached("Direction", typeof(ZoomAnimationDirectionType), typeof(ZoomAnimation), new PropertyMetadata(ZoomAnimationDirectionType.ZoomIn));

    public ZoomAnimationDirectionType Direction
    {
      get { return (ZoomAnimationDirectionType)GetValue(DirectionProperty); }
      set { SetValue(DirectionProperty, value); }
    }

    /// <summary>
    /// Scale factor of the enlarged matrix. The default 10.0 starts or ends the content at ten
    /// times its size.
    /// </summary>
    public static readonly DependencyProperty ScaleFromProperty =
      DependencyProperty.RegisterAttached("ScaleFrom", typeof(double), typeof(ZoomAnimation), new PropertyMetadata(10.0));

    public double ScaleFrom
    {
      get { return (double)GetValue(ScaleFromProperty); }
      set { SetValue(ScaleFromProperty, value); }
    }

    public static readonly DependencyProperty UseFadeEffectProperty =
      DependencyProperty.RegisterAttached("UseFadeEffect", typeof(bool), typeof(ZoomAnimation), new PropertyMetadata(true));

    public bool UseFadeEffect
    {
      get { return (bool)GetValue(UseFadeEffectProperty); }
      set { SetValue(UseFadeEffectProperty, value); }
    }

    /// <summary>
    /// Null makes the content shrink to a single point. A rectangle makes it shrink into that area,
    /// read in the element's own coordinates because the matrix becomes its RenderTransform.
    /// </summary>
    public static readonly DependencyProperty OriginProperty =
      DependencyProperty.RegisterAttached("Origin", typeof(Rect?), typeof(ZoomAnimation), new PropertyMetadata(null));

    public Rect? Origin
    {
      get { return (Rect?)GetValue(OriginProperty); }
      set { SetValue(OriginProperty, value); }
    }

    public ZoomAnimation() : base() { }

    protected override Freezable CreateInstanceCore()
    {
      return new ZoomAnimation();
    }

    /// <summary>
    /// Installs a TranslateTransform, which BeginAnimation later replaces with a MatrixTransform,
    /// so nothing set here carries over into a zoom.
    /// </summary>
    public override void Reset(UIElement element)
    {
      var translateTransform = new TranslateTransform();
      element.RenderTransform = translateTransform;
    }

    public override void BeginAnimation(FrameworkElement container, FrameworkElement element, ContentAnimationType type, EventHandler whenDone = null)
    {
      MatrixTransform transform = new MatrixTransform();
      element.RenderTransform = transform;

      var direction = Direction;

      switch (direction)
      {
        case ZoomAnimationDirectionType.ZoomIn:
          switch (type)
          {
            case ContentAnimationType.In:
              var matrix1 = this.GetLargeMatrix(element);
              var matrix2 = new System.Windows.Media.Matrix(1.0, 0, 0, 1.0, 0, 0);
              // whenDone is attached only to the matrix animation, and the optional opacity
              // animation has no callback, so completion is signalled by the zoom alone.
              transform.BeginAnimation(MatrixTransform.MatrixProperty, LinearMatrixAnimation.CreateAnimation(matrix1, matrix2, this.DurationValue, whenDone));
              if (this.UseFadeEffect)
                element.BeginAnimation(FrameworkElement.OpacityProperty, this.CreateAnimation(0, 1));
              break;
            case ContentAnimationType.Out:
              var matrix3 = new System.Windows.Media.Matrix(1.0, 0, 0, 1.0, 0, 0);
              var matrix4 = this.GetSmallMatrix(element);
              transform.BeginAnimation(MatrixTransform.MatrixProperty, LinearMatrixAnimation.CreateAnimation(matrix3, matrix4, this.DurationValue, whenDone));
              if (this.UseFadeEffect)
                element.BeginAnimation(FrameworkElement.OpacityProperty, this.CreateAnimation(1.0, 0.0));
              break;
          }
          break;

        case ZoomAnimationDirectionType.ZoomOut:

          switch (type)
          {
            case ContentAnimationType.In:
              var matrix1 = this.GetSmallMatrix(element);
              var matrix2 = new Matrix(1.0, 0, 0, 1.0, 0, 0);
              // Entering content grows from the shrunk matrix up to identity, the mirror of the
              // ZoomIn Out case.
              transform.BeginAnimation(MatrixTransform.MatrixProperty, LinearMatrixAnimation.CreateAnimation(matrix1, matrix2, this.DurationValue, whenDone));
              if (this.UseFadeEffect)
                element.BeginAnimation(FrameworkElement.OpacityProperty, this.CreateAnimation(0, 1));
              break;
            case ContentAnimationType.Out:
              var matrix3 = new Matrix(1.0, 0, 0, 1.0, 0, 0);
              // Leaving content swells toward the enlarged matrix while it fades, if fading is on.
              var matrix4 = this.GetLargeMatrix(element);
              transform.BeginAnimation(MatrixTransform.MatrixProperty, LinearMatrixAnimation.CreateAnimation(matrix3, matrix4, this.DurationValue, whenDone));
              if (this.UseFadeEffect)
                element.BeginAnimation(FrameworkElement.OpacityProperty, this.CreateAnimation(1.0, 0.0));
              break;
          }
          break;
      }
    }

    /// <summary>
    /// Without Origin, zero scale plus an offset at half the size maps every point onto the
    /// element's center, for example (100, 50) for a 200x100 element. With Origin, the smaller of
    /// the two ratios keeps the aspect ratio and fits the element inside the rectangle, then
    /// centers it there. Example: a 400x200 element and Origin (50, 60, 100, 100) give scale
    /// min(0.25, 0.5) = 0.25 and a 100x50 result, with x = 50 + 50 - 50 = 50 and y = 60 + 50 - 25 =
    /// 85.
    /// </summary>
    private System.Windows.Media.Matrix GetSmallMatrix(FrameworkElement element)
    {
      if (!this.Origin.HasValue)
        return new System.Windows.Media.Matrix(0.0, 0.0, 0.0, 0.0, element.ActualWidth / 2.0, element.ActualHeight / 2.0);
      Rect originRect = this.Origin.GetValueOrDefault();
      var scale = Math.Min(originRect.Width / element.ActualWidth, originRect.Height / element.ActualHeight);
      var scaledWidth = element.ActualWidth * scale;
      var scaledHeight = element.ActualHeight * scale;
      var x = originRect.X + originRect.Width / 2.0 - scaledWidth / 2.0;
      var y = originRect.Y + originRect.Height / 2.0 - scaledHeight / 2.0;
      return new System.Windows.Media.Matrix(scale, 0.0, 0.0, scale, x, y);
    }

    /// <summary>
    /// Scales by ScaleFrom and shifts back by half the growth so the center stays put. For width
    /// 200 and ScaleFrom 10, offsetX = (200 - 2000) / 2 = -900, and the center 100 maps to 100 * 10
    /// - 900 = 100.
    /// </summary>
    private System.Windows.Media.Matrix GetLargeMatrix(FrameworkElement element) => 
      new System.Windows.Media.Matrix(this.ScaleFrom, 0.0, 0.0, this.ScaleFrom, (element.ActualWidth - element.ActualWidth * this.ScaleFrom) / 2.0, (element.ActualHeight - element.ActualHeight * this.ScaleFrom) / 2.0);
  }
}
