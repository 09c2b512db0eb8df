/*
 * Four sides, Left (0) through Bottom (3); the default is Left.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum Position
    {
        Left,
        Right,
        Top,
        Bottom,
    }
}
