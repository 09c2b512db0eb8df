/*
 * Selection kinds, from None at zero to StrokeAndChildren at four.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum InkCanvasSelectedType
    {
        None,
        Stroke,
        Children,
        TextOnly,
        StrokeAndChildren
    }
}
