/*
 * Holds, as a freezable settings object, an animation for incoming content, one for outgoing
 * content and a flag for stacking order. The code here only exposes these as dependency properties
 * and reads none of them.
 */
using System.Diagnostics.Contracts;
using System.Windows;

namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
  public class UniDirectionStoryboard : Freezable
  {
    public ContentAnimation InAnimation
    {
      get { return (ContentAnimation)GetValue(InAnimationProperty); }
      set { SetValue(InAnimationProperty, value); }
    }

    public ContentAnimation OutAnimation
    {
      get { return (ContentAnimation)GetValue(OutAnimationProperty); }
      set { SetValue(OutAnimationProperty, value); }
    }

    public bool IsNewInFront
    {
      get { return (bool)GetValue(IsNewInFrontProperty); }
      set { SetValue(IsNewInFrontProperty, value); }
    }

    public static readonly DependencyProperty InAnimationProperty =
          DependencyProperty.Register("InAnimation", typeof(ContentAnimation), typeof(UniDirectionStoryboard), new PropertyMetadata(null));

    public static readonly DependencyProperty OutAnimationProperty =
      DependencyProperty.Register("OutAnimation", typeof(ContentAnimation), typeof(UniDirectionStoryboard), new PropertyMetadata(null));

    /// <summary>
    /// Defaults to true. Both animation properties default to null, so a storyboard with neither
    /// set carries no animation.
    /// </summary>
    public static readonly DependencyProperty IsNewInFrontProperty =
      DependencyProperty.Register("IsNewInFront", typeof(bool), typeof(UniDirectionStoryboard), new PropertyMetadata(true));

    public UniDirectionStoryboard() : base() { }

    /// <summary>
    /// Freezable needs this so that copies of the storyboard can be created.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
      return new UniDirectionStoryboard();
    }

  }
}
