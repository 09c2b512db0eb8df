/*
 * Supplies do-nothing listeners for page navigation, media navigation and user operations. Their
 * events have empty add and remove accessors, so subscriptions are silently dropped and the events
 * are never raised. Immutable payloads are also defined for a navigation target: either a file
 * page with its visible region, or a media file with its play state and position.
 */
using System;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    class NullNavigateEventListener : INavigateEventListener, IUserOperateEventListener
    {
        public void UserNavigated(Guid fileId, Guid pageId, Rect viewbox, Rect freezePane, Guid noteGuid)
        {
        }

        public event EventHandler<NavigateData> ServerNavigated
        {
            add { }
            remove { }
        }

        public void OnUserOperated(bool isPan = false)
        {
        }
    }

    class NullMediaNavigateEventListener : IMediaNavigateEventListener, IUserOperateEventListener
    {
        public void UserMediaNavigated(Guid fileId, Guid pageId, Guid noteGuid)
        {
        }

        public void NavigateMedia(MediaPlayState playState, Guid fileId, TimeSpan position)
        {
        }

        public event EventHandler<MediaNavigateData> MediaNavigateChanged
        {
            add { }
            remove { }
        }

        public void OnUserOperated(bool isPan = false)
        {
        }
    }

    class NavigateData
    {
        public FileBase File { get; private set; }
        public FilePage Page { get; private set; }
        public Rect Viewbox { get; private set; }
        public Nullable<Rect> FreezePane { get; private set; }

        public NavigateData(FileBase file, FilePage page, Rect viewbox, Nullable<Rect> freezePane)
        {
            File = file;
            Page = page;
            Viewbox = viewbox;
            FreezePane = freezePane;
        }

        /// <summary>
        /// Two instances are equal when file, page and viewbox are equal; FreezePane is not
        /// compared. File and Page must be non-null, because both Equals and GetHashCode call into
        /// them.
        /// </summary>
        public override bool Equals(object obj)
        {
            NavigateData nd = obj as NavigateData;
            if (nd == null) { return false; }
            if (this == obj) { return true; }
            if (!File.Equals(nd.File)) { return false; }
            if (!Page.Equals(nd.Page)) { return false; }
            if (!Viewbox.Equals(nd.Viewbox)) { return false; }
            return true;
        }

        /// <summary>
        /// Combines the same three fields that Equals compares, so equal instances produce the same
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return File.GetHashCode() ^ Page.GetHashCode() ^ Viewbox.GetHashCode();
        }
    }

    class MediaNavigateData
    {
        public MediaPlayState PlayState { get; private set; }
        public FileBase File { get; private set; }
        public TimeSpan Position { get; private set; }

        /// <summary>
        /// If nagigate data triggered by user in viewer, SyncPresenter should be true
        /// </summary>
        public bool ToSyncWithPresenter { get; private set; }

        public MediaNavigateData(MediaPlayState playState, FileBase file, TimeSpan position, bool toSyncWithPresenter)
        {
            this.PlayState = playState;
            this.File = file;
            this.Position = position;
            this.ToSyncWithPresenter = toSyncWithPresenter;
        }
    }
}
