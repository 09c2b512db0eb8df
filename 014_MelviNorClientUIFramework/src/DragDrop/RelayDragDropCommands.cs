using System;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// Drag source that relays StartDrag to a delegate.
    /// </summary>
    public class RelayDragCommand : IDragSource
    {
        private readonly Action<DragInfo> startDrag;

        public RelayDragCommand(Action<DragInfo> startDrag)
        {
            this.startDrag = startDrag;
        }

        public void StartDrag(DragInfo dragInfo)
        {
            startDrag(dragInfo);
        }
    }

    /// <summary>
    /// Drop target that relays DragOver and Drop to delegates.
    /// </summary>
    public class RelayDropCommand : IDropTarget
    {
        private readonly Action<DropInfo> dragOver;
        private readonly Action<DropInfo> drop;

        public RelayDropCommand(Action<DropInfo> dragOver, Action<DropInfo> drop)
        {
            this.dragOver = dragOver;
            this.drop = drop;
        }

        public void DragOver(DropInfo dropInfo)
        {
            dragOver(dropInfo);
        }

        public void Drop(DropInfo dropInfo)
        {
            drop(dropInfo);
        }
    }
}
