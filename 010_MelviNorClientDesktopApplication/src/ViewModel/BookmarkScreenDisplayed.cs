/*
 * Screens that show bookmarks; None is last at five, so the default is InMeetingScreen.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public enum BookmarkScreenDisplayed
    {
        InMeetingScreen,
        EditScreen,
        LibraryScreen,
        LibraryDocumentViewScreen,
        LibraryMultiTypeRoomScreen,
        None
    }
}
