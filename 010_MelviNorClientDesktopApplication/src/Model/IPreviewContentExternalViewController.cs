/*
 * Settable state for external preview: a nullable room state, an edit-screen viewing flag, the
 * requesting control and the preview command.
 */
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    public interface IPreviewContentExternalViewController
    {
        MeetingRoomState? RoomState { get; set; }

        bool IsViewingDocumentFromEditCreateMeetingScreen { get; set; }

        object ControlRectRequestingView { get; set; }
        ICommand PreviewContentExternalViewCommand { get; set; }
    }
}
