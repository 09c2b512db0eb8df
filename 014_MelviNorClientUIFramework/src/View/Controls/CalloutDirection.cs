/*
 * Six choices: four sides, Auto and None; the default value is Left.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum CalloutDirection
    {
        Left,
        Right,
        Top,
        Bottom,
        Auto,
        None
    }
}
