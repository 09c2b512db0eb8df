/*
 * Slides content in or out of its container along one of eight directions by animating the offsets
 * of a TranslateTransform. BeginAnimation installs a fresh transform on the element. It then picks
 * the axis or axes from Direction, and the start and end offsets from whether the content is
 * entering or leaving. Entering content ends at offset 0, its laid-out position. Leaving content
 * starts at 0 and ends one full container width or height away. Reset only puts a fresh,
 * untranslated transform on the element and starts nothing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
  /// <summary>
  /// Direction chooses the path, and CreateAnimation, inherited from ContentAnimation, builds each
  /// offset animation from a start and an end value.
  /// </summary>
  public class SlideAnimation : ContentAnimation
  {
    /// <summary>
    /// Defaults to Right2Left, so an instance with no Direction set brings new content in from the
    /// right and pushes old content out to the left.
    /// </summary>
    public static readonly DependencyProperty DirectionProperty =
      DependencyProperty.Register("Direction", typeof(SlideAnimationDirectionType), typeof(SlideAnimation), new PropertyMetadata(SlideAnimationDirectionType.Right2Left));

    public SlideAnimationDirectionType Direction
    {
      get { return (SlideAnimationDirectionType)GetValue(DirectionProperty); }
      set { SetValue(DirectionProperty, value); }
    }

    public SlideAnimation() : base() { }

    /// <summary>
    /// Freezable calls this when it clones, so it must return a new instance of this same type.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
      return new SlideAnimation();
    }

    /// <summary>
    /// Replacing the RenderTransform discards any offset left by a finished slide, which puts the
    /// element back at its layout position.
    /// </summary>
    public override void Reset(UIElement element)
    {
      var translateTransform = new TranslateTransform();
      element.RenderTransform = translateTransform;
    }

    /// <summary>
    /// Offsets come from container.ActualWidth and ActualHeight at call time. A container that has
    /// not been laid out yet (size 0) animates from 0 to 0, so nothing visibly moves. A Direction
    /// value not covered below starts no animation and never invokes whenDone.
    /// </summary>
    public override void BeginAnimation(FrameworkElement container, FrameworkElement element, ContentAnimationType type, EventHandler whenDone = null)
    {
      // A new transform on each call means each slide starts from a clean state instead of
      // inheriting the element's previous offset.
      TranslateTransform contentTransform = new TranslateTransform();
      element.RenderTransform = contentTransform;

      switch (Direction)
      {
        #region BiDirections
        // Example with an 800-pixel-wide container: In runs X from -800 to 0, entering from the
        // left edge, and Out runs X from 0 to 800, leaving past the right edge.
        case SlideAnimationDirectionType.Left2Right:
          switch (type)
          {
            case ContentAnimationType.In:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(-container.ActualWidth, 0, whenDone));
              break;
            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(0, container.ActualWidth, whenDone));
              break;
          }
          break;

        // Mirror of Left2Right: In runs X from +width to 0, and Out runs it from 0 to -width.
        case SlideAnimationDirectionType.Right2Left:
          switch (type)
          {
            case ContentAnimationType.In:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(container.ActualWidth, 0, whenDone));
              break;

            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(0, -container.ActualWidth, whenDone));
              break;
          }
          break;

        // Vertical counterpart: In starts one container height above (negative Y), and Out ends
        // one height below.
        case SlideAnimationDirectionType.Top2Bottom:
          switch (type)
          {
            case ContentAnimationType.In:
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(-container.ActualHeight, 0, whenDone));
              break;

            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(0, container.ActualHeight, whenDone));
              break;
          }
          break;

        // In starts one container height below, and Out ends one height above.
        case SlideAnimationDirectionType.Bottom2Top:
          switch (type)
          {
            case ContentAnimationType.In:
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(container.ActualHeight, 0, whenDone));
              break;

            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(0, -container.ActualHeight, whenDone));
              break;
          }
          break;
        #endregion

        #region Diagonal

        // Diagonal cases run two animations on the same transform, one per axis. Only the Y
        // animation receives whenDone, so the callback is handed over once, on the vertical leg,
        // rather than twice.
        case SlideAnimationDirectionType.LeftTop2RightBottom:
          switch (type)
          {
            case ContentAnimationType.In:
              // For an 800x600 container, In starts the content at (-800, -600), off the top-left
              // corner, and moves both offsets to 0.
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(-container.ActualWidth, 0));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(-container.ActualHeight, 0, whenDone));
              break;

            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(0, container.ActualWidth));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(0, container.ActualHeight, whenDone));
              break;
          }
          break;
        // The signs follow the name. A negative starting X enters from the left and a positive
        // starting Y enters from below, and Out reverses both.
        case SlideAnimationDirectionType.LeftBottom2RightTop:
          switch (type)
          {
            case ContentAnimationType.In:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(-container.ActualWidth, 0));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(container.ActualHeight, 0, whenDone));
              break;

            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(0, container.ActualWidth));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(0, -container.ActualHeight, whenDone));
              break;
          }
          break;
        // In enters from the top-right with X positive and Y negative, and Out leaves toward the
        // bottom-left.
        case SlideAnimationDirectionType.RightTop2LeftBottom:
          switch (type)
          {
            case ContentAnimationType.In:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(container.ActualWidth, 0));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(-container.ActualHeight, 0, whenDone));
              break;

            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(0, -container.ActualWidth));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(0, container.ActualHeight, whenDone));
              break;
          }
          break;
        // Both offsets start positive for In, so the content enters from the bottom-right corner,
        // and Out leaves with both offsets negative.
        case SlideAnimationDirectionType.RightBottom2LeftTop:
          switch (type)
          {
            case ContentAnimationType.In:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(container.ActualWidth, 0));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(container.ActualHeight, 0, whenDone));
              break;

            case ContentAnimationType.Out:
              contentTransform.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(0, -container.ActualWidth));
              contentTransform.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(0, -container.ActualHeight, whenDone));
              break;
          }
          break;

        #endregion
      }

    }
  }
}
