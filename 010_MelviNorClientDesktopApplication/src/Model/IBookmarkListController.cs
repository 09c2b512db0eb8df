using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The note rights of the bookmark list shown beside a file, and the callback to refresh it.
    /// </summary>
    public interface IBookmarkListController
    {
        bool CanEditShareNote { get; }
        bool CanEditPrivateNote { get; }
        Action RefreshBookmarkList { get; }
    }
}
