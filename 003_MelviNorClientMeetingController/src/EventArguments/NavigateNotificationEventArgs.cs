/*
 * Describes a navigation to a page of a file, with the visible region given as a WPF Rect.
 */
using System;
using System.Windows;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class NavigateNotificationEventArgs : System.EventArgs
    {
        public Guid FileId { get; private set; }
        public Guid PageId { get; private set; }
        public Rect ViewBox { get; private set; }
        /// <summary>
        /// Nullable, so it is null when no freeze pane is sent, whereas ViewBox as a plain Rect
        /// always holds a value.
        /// </summary>
        public Rect? FreezePane { get; private set; }
        public NavigateNotificationEventArgs(Guid fileId, Guid pageId, Rect viewBox, Rect? freezePane)
        {
            FileId = fileId;
            PageId = pageId;
            ViewBox = viewBox;
            FreezePane = freezePane;
        }
    }
}
