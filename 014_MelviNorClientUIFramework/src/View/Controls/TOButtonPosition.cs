/*
 * Ten positions: four sides, Alone and Middle, then four corners numbered 6–9.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum TOButtonPosition
    {
        Left,
        Right,
        Top,
        Bottom,
        Alone,
        Middle,
        LeftTop,
        RightTop,
        LeftBottom,
        RightBottom,
    }
}
