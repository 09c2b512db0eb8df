/*
 * Input modes; Mouse is zero and the default, and Image is six.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum OperationMode
    {
        Mouse,
        Pen,
        LaserPointer,
        Select,
        Eraser,
        Text,
        Image
    }
}
