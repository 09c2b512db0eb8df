namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// The edge or corner a ThumbResizer drags.
    /// </summary>
    public enum ResizeDirections
    {
        TopLeft,
        Left,
        BottomLeft,
        Bottom,
        BottomRight,
        Right,
        TopRight,
        Top,
    }
}
