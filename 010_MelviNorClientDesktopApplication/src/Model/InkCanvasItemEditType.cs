/*
 * Seven ink canvas edits, from Delete at zero to Paste at six.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal enum InkCanvasItemEditType
    {
        Delete,
        Clear,
        Undo,
        Redo,
        Cut,
        Copy,
        Paste
    }
}
