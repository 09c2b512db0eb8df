using System.Windows;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// What an IDragSource is told when a drag starts: the item under the pointer and where the
    /// drag began. The source sets InternalData to the data object to drag (nothing is dragged
    /// while it stays null) and may set the allowed Effects.
    /// </summary>
    public class DragInfo
    {
        public DragInfo(object sender, object sourceItem, Point dragStartPosition)
        {
            Sender = sender;
            SourceItem = sourceItem;
            DragStartPosition = dragStartPosition;
            Effects = DragDropEffects.Move | DragDropEffects.Copy;
        }

        public object Sender { get; private set; }

        public object SourceItem { get; private set; }

        public Point DragStartPosition { get; private set; }

        public object InternalData { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}
