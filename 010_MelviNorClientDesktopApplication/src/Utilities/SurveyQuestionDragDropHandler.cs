/*
 * Lets survey questions be reordered by dragging one onto another. The drag source puts the
 * question view model on the drag, and the shared drop command moves the dragged question to the
 * target's index. To find the list, the drop step starts at the drag group's parent panel and
 * takes the ScrollViewer at child 0. It then takes the first ItemsControl inside it and the
 * ObservableCollection behind that control's collection view. If any link is missing or the list
 * is empty, it stops without a change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.Helper;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    static class SurveyQuestionDragDropHandler
    {
        static DropCommand sourceDropCommand;
        public static DropCommand SourceDropCommand
        {
            get
            {
                if (sourceDropCommand == null)
                {
                    // Created lazily once and then shared.
                    sourceDropCommand = new DropCommand(decreaseIndexExecuted, decreaseIndexCanExecute);
                }
                return sourceDropCommand;
            }
        }

        private static bool decreaseIndexCanExecute(object sender, DropCommandParameter args)
        {
            SurveyQuestionViewModel target = args.DropTargetParameter as SurveyQuestionViewModel;
            if (target != null && target.IsDraggable)
            {
                return true;
            }
            return false;
        }

        private static void decreaseIndexExecuted(object sender, DropCommandParameter args)
        {
            var ScrollContent = ((sender as DragDropGroup).ParentDragDropContainer as System.Windows.Controls.Panel).Children[0] as System.Windows.Controls.ScrollViewer;
            if (ScrollContent == null) { return; }
            var itemsControl = ViewHelper.GetFirstChildOfType<ItemsControl>(ScrollContent);
            if (itemsControl == null) { return; }
            var collection = itemsControl.ItemsSource as System.ComponentModel.ICollectionView;
            if (collection == null) { return; }
            var questionList = collection.SourceCollection as ObservableCollection<SurveyQuestionViewModel>;
            if (questionList == null) { return; }
            if (questionList.Count < 1) { return; }

            SurveyQuestionViewModel source = args.DropSourceParameter as SurveyQuestionViewModel;
            SurveyQuestionViewModel target = args.DropTargetParameter as SurveyQuestionViewModel;

            // Vertical movement of less than 30 in either direction counts as no drop.
            if (Math.Abs(args.Offset.Value.Y) < 30) return;

            if (source == null || target == null) return;

            int sourceIdx = questionList.IndexOf(source);
            int targetIdx = questionList.IndexOf(target);

            // A target absent from the list or a drop onto itself changes nothing.
            if (targetIdx >= 0 && sourceIdx != targetIdx)
            {
                // Moves within the underlying collection itself, not a copy.
                questionList.Move(sourceIdx, targetIdx);
            }
        }

    }

    public class SurveyQuestionDragHandler : IDragSource
    {
        public virtual void StartDrag(DragInfo dragInfo)
        {
            if (dragInfo.SourceItem != null)
            {
                // Throws InvalidCastException for items that are not SurveyQuestionViewModel.
                var surveyData = (SurveyQuestionViewModel)dragInfo.SourceItem;
                dragInfo.InternalData = new System.Windows.DataObject(DragDrop.DefaultDataFormat.Name, surveyData);
            }
        }
    }
}
