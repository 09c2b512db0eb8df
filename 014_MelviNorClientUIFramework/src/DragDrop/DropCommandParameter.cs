using System.Windows;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// What a DropCommand is given for one drop: the dragged item, the item it was dropped on,
    /// and how far the pointer moved between drag and drop.
    /// </summary>
    public class DropCommandParameter
    {
        public DropCommandParameter(object dropSourceParameter, object dropTargetParameter, Point? offset)
        {
            DropSourceParameter = dropSourceParameter;
            DropTargetParameter = dropTargetParameter;
            Offset = offset;
        }

        public object DropSourceParameter { get; private set; }

        public object DropTargetParameter { get; private set; }

        public Point? Offset { get; private set; }
    }
}
