/*
 * Two enums: layer moves from Top to Bottom, and layer positions that include TopAndBottom.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal enum LayerChangeType
    {
        Top,
        Before,
        Behind,
        Bottom
    }

    internal enum LayerPosition
    {
        TopAndBottom,
        Top,
        Middle,
        Bottom,
    }
}
