/*
 * Screens that can request a view, from EditMeeting at zero to InMeetingContentWindowMode at
 * seven.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum ScreenRequester
    {
        EditMeeting,
        EditRoom,
        InMeeting,
        LibraryMyContents,
        LibrarySystemDocument,
        LibraryMeetingDocuments,
        LibraryRoomDocuments,
        InMeetingContentWindowMode
    }
}
