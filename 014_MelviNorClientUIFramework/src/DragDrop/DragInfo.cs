using System.Windows;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// What an IDragSource is told when a drag starts: the item under the pointer and where the
    /// drag began. The source sets InternalData to the data object to drag (nothing is dragged
    /// while it stays null).
    /// </summary>
    public class DragInfo
    {
        public DragInfo(object sourceItem, Point dragStartPosition)
        {
            SourceItem = sourceItem;
            DragStartPosition = dragStartPosition;
        }

        public object SourceItem { get; private set; }

        public Point DragStartPosition { get; private set; }

        public object InternalData { get; set; }
    }
}
