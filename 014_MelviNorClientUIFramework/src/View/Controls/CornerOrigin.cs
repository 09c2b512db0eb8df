/*
 * Four corners numbered 0–3 from TopLeft; an unset value is TopLeft.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum CornerOrigin
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }
}
