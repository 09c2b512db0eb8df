/*
 * Settable bookmark-list state plus two callbacks. RefreshBookmarkList and
 * GetFileBaseForViewingBookmark are null until assigned, and invoking either one before then
 * throws NullReferenceException.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class BookmarkListController: IBookmarkListController
    {
        public bool IsBookmarkListOpened { get; set; }
        public bool CanEditShareNote { get; set; }
        public bool CanEditPrivateNote { get; set; }
        public BookmarkListType SelectedBookmarkListType { get; set; }
        public BookmarkScreenDisplayed BookmarkScreenDisplayed { get; set; }
        public Action RefreshBookmarkList { get; set; }
        public Func<Guid, object> GetFileBaseForViewingBookmark { get; set; }
    }
}
