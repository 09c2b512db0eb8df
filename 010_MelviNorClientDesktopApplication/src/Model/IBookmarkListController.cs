using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// State of the bookmark list shown beside a file, and the callbacks to refresh it and to
    /// find the file a bookmark points at.
    /// </summary>
    public interface IBookmarkListController
    {
        bool IsBookmarkListOpened { get; }
        bool CanEditShareNote { get; }
        bool CanEditPrivateNote { get; }
        BookmarkListType SelectedBookmarkListType { get; }
        BookmarkScreenDisplayed BookmarkScreenDisplayed { get; }
        Action RefreshBookmarkList { get; }
        Func<Guid, object> GetFileBaseForViewingBookmark { get; }
    }
}
