/*
 * Turns a drag of one participant onto another into new camera display priorities. On a drop it
 * copies the bound view's items into a local collection and moves the source to the target's
 * position in that copy. It then numbers the leading positions as priorities. For presenters in
 * presenter sync mode it first asks the meeting model for the new position. Otherwise it applies
 * the order at once, sends it, and takes the server's list if the request fails and the server
 * returns one. The bound collection is never reordered; only each participant's ShowCameraPriority
 * and ToAnimate values change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework.DragDrop;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    public class ParticipantDragHandler : IDragSource
    {
        public virtual void StartDrag(DragInfo dragInfo)
        {
            if (dragInfo.SourceItem != null)
            {
                // Throws InvalidCastException if the dragged item is not a ParticipantViewModel.
                var participantData = (ParticipantViewModel)dragInfo.SourceItem;
                dragInfo.InternalData = new System.Windows.DataObject(DragDrop.DefaultDataFormat.Name, participantData);
            }
        }
    }

    static class ParticipantDragDropHandler
    {
        static DropCommand sourceDropCommand;
        public static DropCommand SourceDropCommand
        {
            get
            {
                // Built once on first access and shared by every caller.
                if (sourceDropCommand == null)
                {
                    sourceDropCommand = new DropCommand(decreaseIndexExecuted, decreaseIndexCanExecute);
                }
                return sourceDropCommand;
            }
        }

        private static bool decreaseIndexCanExecute(object sender, DropCommandParameter args)
        {
            ParticipantViewModel target = args.DropTargetParameter as ParticipantViewModel;
            if (target != null && target.IsDraggable)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs as async void, so control goes back to the drop framework at the first server
        /// request while the rest finishes afterwards.
        /// </summary>
        private static async void decreaseIndexExecuted(object sender, DropCommandParameter args)
        {
            var listBox = (((sender as DragDropGroup).ParentDragDropContainer as System.Windows.Controls.Panel).Children[0] as System.Windows.Controls.ListBox);
            // Takes a snapshot of the items in view order; every move below changes only this
            // copy.
            List<ParticipantViewModel> itemList = (listBox.Items.SourceCollection as System.ComponentModel.ICollectionView).Cast<ParticipantViewModel>().ToList();
            System.Collections.ObjectModel.ObservableCollection<ParticipantViewModel> participantList = new System.Collections.ObjectModel.ObservableCollection<ParticipantViewModel>();
            foreach (var item in itemList)
            {
                item.ToAnimate = false;
                participantList.Add(item);
            }

            ParticipantViewModel source = args.DropSourceParameter as ParticipantViewModel;
            ParticipantViewModel target = args.DropTargetParameter as ParticipantViewModel;

            // Drops whose vertical offset is less than 30 in either direction are ignored, so a
            // small jitter does not reorder frames.
            if (Math.Abs(args.Offset.Value.Y) < 30) return;

            if (participantList == null || source == null || target == null) return;
            if (!source.Participant.CameraOn)
            {
                return;
            }

            int sourceIdx = participantList.IndexOf(source);
            int targetIdx = participantList.IndexOf(target);

            if (targetIdx >= 0 && sourceIdx != targetIdx)
            {
                // Camera-on participants in their current order; their count is the number of
                // priority slots handed out below.
                List<ParticipantViewModel> cameraOnList = participantList.Where(p => p.Participant.CameraOn).ToList();

                // Limit max index - for dropping to empty video frame
                if (targetIdx > (cameraOnList.Count - 1))
                {
                    // With three camera-on participants, a drop onto index 4 becomes index 2, the
                    // last camera slot.
                    targetIdx = cameraOnList.Count - 1;
                }

                // This branch takes a server round trip first. The position is sent 1-based, so
                // target index 2 is sent as 3, and the local order changes only on a successful
                // response.
                if (
                    (source.Participant.IsDirectNominatedPresenter || source.Participant.IsRaiseHandPresenter)
                    && source.MeetingModel.VoiceControlModel.PresenterSyncModeIsChecked
                )
                {
                    // for Presenter Sync mode, change the local order after receiving server response
                    PresenterSyncModeResponseEventArgs response = await source.MeetingModel.PublishPresenterSyncModeRequest((uint)(targetIdx + 1));
                    if (response.IsSuccessful)
                    {
                        participantList.Move(sourceIdx, targetIdx);
                        source.ToAnimate = true;
                        // Positions 0 to n-1, where n is the camera-on count, get priorities 1 to
                        // n, and every later position gets 10000. With 5 participants and 3
                        // cameras the priorities become 1, 2, 3, 10000, 10000. The numbers follow
                        // position, not camera state.
                        for (int i = 0; i < participantList.Count; i++)
                        {
                            if (cameraOnList != null && i < cameraOnList.Count)
                            {
                                participantList[i].Participant.ShowCameraPriority = (i + 1);
                            }
                            else
                            {
                                participantList[i].Participant.ShowCameraPriority = 10000;
                            }
                        }

                        var participantArray = from p in cameraOnList orderby p.Participant.ShowCameraPriority select p;
                        List<Guid> data = new List<Guid>();
                        foreach (var item in participantArray)
                        {
                            data.Add(item.Participant.ParticipantId);
                        }
                    }
                }
                else
                {
                    // Outside presenter sync the move is applied locally at once and only then
                    // sent to the server.
                    participantList.Move(sourceIdx, targetIdx);
                    source.ToAnimate = true;
                    for (int i = 0; i < participantList.Count; i++)
                    {
                        if (cameraOnList != null && i < cameraOnList.Count)
                        {
                            participantList[i].Participant.ShowCameraPriority = (i + 1);
                        }
                        else
                        {
                            participantList[i].Participant.ShowCameraPriority = 10000;
                        }
                    }

                    // The query orders by the priorities just assigned, so data lists the
                    // camera-on participant IDs in their new display order.
                    var participantArray = from p in cameraOnList orderby p.Participant.ShowCameraPriority select p;
                    List<Guid> data = new List<Guid>();
                    foreach (var item in participantArray)
                    {
                        data.Add(item.Participant.ParticipantId);
                    }
                    SetVideoDisplayPriorityResponseEventArgs response = await source.MeetingModel.PublishSetVideoDisplayPriorityRequest(data);
                    // Case: server cannot change priority --> response can be cancel by server
                    // Get priority list from server
                    if (!response.IsSuccessful && response.VideoDisplayPriorityList != null && response.VideoDisplayPriorityList.Count > 0)
                    {
                        // The server's list becomes priorities 1, 2, 3 in list order; participants
                        // it does not name keep the values set above.
                        for (int i = 0; i < response.VideoDisplayPriorityList.Count; i++)
                        {
                            var participant = participantList.FirstOrDefault(p => p.Participant.ParticipantId == response.VideoDisplayPriorityList[i]);
                            if (participant != null)
                            {
                                participant.Participant.ShowCameraPriority = (i + 1);
                            }
                        }
                    }
                }
                // Turn off animate after drop
                source.ToAnimate = false;
            }
        }
    }
}
