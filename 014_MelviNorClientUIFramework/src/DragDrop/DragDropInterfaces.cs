/*
 * Drag and drop contracts: sources start drags from DragInfo, and targets handle DragOver and Drop
 * with DropInfo.
 */
using System.Windows;

namespace MelviNor.Client.UIFramework.DragDrop
{
    public enum DataKey
    {
        None,
        Contents,
        People,
        Unknown
    }

    public interface IDragSource
    {
        void StartDrag(DragInfo dragInfo);
    }

    public interface IDropTarget
    {
        void DragOver(DropInfo dropInfo);
        void Drop(DropInfo dropInfo);
    }
}
