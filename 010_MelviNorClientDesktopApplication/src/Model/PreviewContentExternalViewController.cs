/*
 * Plain settable holder: RoomState is nullable, ControlRectRequestingView is untyped, and every
 * member is null or false until assigned.
 */
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class PreviewContentExternalViewController : IPreviewContentExternalViewController
    {
        public MeetingRoomState? RoomState { get; set; }
        public bool IsViewingDocumentFromEditCreateMeetingScreen { get; set; }
        public object ControlRectRequestingView { get; set; }
        public ICommand PreviewContentExternalViewCommand { get; set; }
    }
}
