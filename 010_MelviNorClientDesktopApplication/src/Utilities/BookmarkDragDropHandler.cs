/*
 * Reorders bookmark items by drag and drop. BookmarkDragHandler packs the dragged bookmark view
 * model. BookmarkDragDropHandler supplies a drop command that accepts only draggable bookmark
 * targets; on execute it walks from the sending drag-drop group to the bound ObservableCollection
 * and moves the source item to the target's index.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using UIFramework = MelviNor.Client.UIFramework;
using System;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    static class BookmarkDragDropHandler
    {
        static MelviNor.Client.UIFramework.DragDrop.DropCommand sourceDropCommand;
        /// <summary>
        /// Built on first read and cached in sourceDropCommand, so every binding shares one command
        /// instance.
        /// </summary>
        public static MelviNor.Client.UIFramework.DragDrop.DropCommand SourceDropCommand
        {
            get
            {
                return sourceDropCommand ?? (sourceDropCommand = new MelviNor.Client.UIFramework.DragDrop.DropCommand(
                    decreaseIndexExecuted, decreaseIndexCanExecute));
            }
        }

        /// <summary>
        /// Any other target, including null or a non-bookmark item, is refused.
        /// </summary>
        static bool decreaseIndexCanExecute(object sender, 
                                            MelviNor.Client.UIFramework.DragDrop.DropCommandParameter args)
        {
            var item = args.DropTargetParameter as ViewModel.BookmarkListItemViewModel;
            if (item != null && item.IsDraggable)
                return true;
            return false;
        }

        static void decreaseIndexExecuted(object sender, 
                                          MelviNor.Client.UIFramework.DragDrop.DropCommandParameter args)
        {
            // Each lookup below returns quietly if its link is missing: the group's parent
            // container must have a ScrollViewer as its first child, with an ItemsControl inside
            // bound to a collection view over bookmark view models.
            var sv = 
                (sender as MelviNor.Client.UIFramework.DragDrop.DragDropGroup)
                .ParentDragDropContainer.Children[0]
                as ScrollViewer;
            if (sv == null)
                return;

            var itemsControl = UIFramework.Helper.ViewHelper.GetFirstChildOfType<ItemsControl>(sv);
            if (itemsControl == null)
                return;

            var vmCollection = itemsControl.ItemsSource as ICollectionView;
            if (vmCollection == null)
                return;

            var coll =
                vmCollection.SourceCollection as ObservableCollection<ViewModel.BookmarkListItemViewModel>;
            if (coll == null)
                return;

            if (coll.Count < 1)
                return;

            
            // Either cast yields null for a non-bookmark item, which skips the move; an offset of
            // -12 is ignored by the check below, while 45 goes on to move.
            var source = args.DropSourceParameter as ViewModel.BookmarkListItemViewModel;
            var target = args.DropTargetParameter as ViewModel.BookmarkListItemViewModel;

            //Only move pages when offset is over certain height, otherwise,
            //list does not move and pages are messed up
            if (Math.Abs(args.Offset.Value.Y) < 30) return;

            // Example: in [A, B, C, D], dropping A on C gives sidx 0 and didx 2, so Move makes [B,
            // C, A, D]; dropping an item on itself changes nothing.
            if (source != null && target != null)
            {
                var sidx = coll.IndexOf(source);
                var didx = coll.IndexOf(target);
                if (didx >= 0 && sidx != didx)
                    coll.Move(sidx, didx);
            }        
        }
    }

    public class BookmarkDragHandler : MelviNor.Client.UIFramework.DragDrop.IDragSource
    {
        public virtual void StartDrag(MelviNor.Client.UIFramework.DragDrop.DragInfo dragInfo)
        {
            if (dragInfo.SourceItem != null)
            {
                // Assumes the source item is a bookmark, since another type makes the cast throw
                // InvalidCastException; the item is stored under the drag framework's default data
                // format name.
                var bookmark = (ViewModel.BookmarkListItemViewModel)dragInfo.SourceItem;
                dragInfo.InternalData = new DataObject(UIFramework.DragDrop.DragDrop.DefaultDataFormat.Name, bookmark);
            }
        }
    }
}
