/*
 * Lets appointment files in a list be reordered by dragging one onto another. The drag source puts
 * the dragged file view model on the drag under the drag framework's default format. The shared
 * drop command accepts only draggable file targets. On a drop it clears the column-header adorners
 * in the neighbouring list view, then moves the source file to the target's index.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    static class FileDragDropHandler
    {
        static DropCommand sourceDropCommand;
        public static DropCommand SourceDropCommand
        {
            get
            {
                // Created on first read and then reused, so every binding to SourceDropCommand
                // shares one instance.
                if (sourceDropCommand == null)
                {
                    sourceDropCommand = new DropCommand(decreaseIndexExecuted, decreaseIndexCanExecute);
                }
                return sourceDropCommand;
            }
        }

        private static bool decreaseIndexCanExecute(object sender, DropCommandParameter args)
        {
            AppointmentFileViewModel target = args.DropTargetParameter as AppointmentFileViewModel;
            if (target != null && target.IsDraggable)
            {
                return true;
            }
            return false;
        }

        private static void decreaseIndexExecuted(object sender, DropCommandParameter args)
        {
            // These lines expect the drag group's parent container to be a Panel holding the
            // ListBox at child 0 and the ListView at child 1.
            var listBox = (((sender as DragDropGroup).ParentDragDropContainer as System.Windows.Controls.Panel).Children[0] as System.Windows.Controls.ListBox);
            var listView = (((sender as DragDropGroup).ParentDragDropContainer as System.Windows.Controls.Panel).Children[1] as System.Windows.Controls.ListView);
            var participantList = listBox.Items.SourceCollection as InterObservable<AppointmentFileViewModel>;

            AppointmentFileViewModel source = args.DropSourceParameter as AppointmentFileViewModel;
            AppointmentFileViewModel target = args.DropTargetParameter as AppointmentFileViewModel;

            // Header adorners are cleared before the null checks below, so they go away even when
            // the drop then changes nothing. The catch skips headers that have no adorner layer or
            // no adorner.
            foreach (var col in (listView.View as GridView).Columns)
            {
                var columnHeader = col.Header as GridViewColumnHeader;
                AdornerLayer al = AdornerLayer.GetAdornerLayer(columnHeader);
                try
                {
                    al.Remove(al.GetAdorners(columnHeader)[0]);
                }
                catch
                {

                }
            }

            if (participantList == null || source == null || target == null) return;

            int sourceIdx = participantList.IndexOf(source);
            int targetIdx = participantList.IndexOf(target);

            // A target not found in the list (index -1) or a drop onto itself leaves the order
            // alone.
            if (targetIdx >= 0 && sourceIdx != targetIdx)
            {
                participantList.Move(sourceIdx, targetIdx);
                source.IsSelected = false;
            }
        }
    }

    public class FileDragHandler : IDragSource
    {
        public virtual void StartDrag(DragInfo dragInfo)
        {
            if (dragInfo.SourceItem != null)
            {
                // Throws InvalidCastException if the dragged item is not an
                // AppointmentFileViewModel.
                var fileData = (AppointmentFileViewModel)dragInfo.SourceItem;
                dragInfo.InternalData = new System.Windows.DataObject(DragDrop.DefaultDataFormat.Name, fileData);
            }
        }
    }
}
