/*
 * Describes a request to view a file from a meeting outside that meeting: its note and footnote
 * rights, the bookmark controller, the screen area of the requesting control and whether to use
 * split view.
 */
using System;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ViewExternalContentInMeeting
    {
        public Guid FileGuid { get; set; }
        public Guid MeetingGuid { get; set; }
        public string MeetingTitle { get; set; }
        public bool CanEditShareNote { get; set; }
        public bool CanEditPrivateNote { get; set; }
        public bool CanViewFootnote { get; set; }
        public bool CanEditFootnote { get; set; }
        public Model.IBookmarkController BookmarkController { get; set; }

        public Rect ControlRectRequestingView { get; set; }
        public bool ForSplitView { get; set; }
    }
}
