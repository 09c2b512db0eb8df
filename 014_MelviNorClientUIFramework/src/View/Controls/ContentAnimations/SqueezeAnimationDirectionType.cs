/*
 * Two axes, Vertical (0) and Horizontal (1); the default is Vertical.
 */
namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
    public enum SqueezeAnimationDirectionType
    {
        Vertical,
        Horizontal
    }
}
