/*
 * Carries what a content viewer needs to open a file: its source, content type, meeting context,
 * controllers and note editing rights. The constructor fixes the file, the source and the initial
 * note and footnote rights, and picks the content type from the file category. Most other
 * properties are set afterwards by the caller. The note rights have private setters and change
 * later only through ViewingBookmarkUpdateEditNoteRights.
 */
using System;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ViewContentArgs
    {
        public ContentFrom ContentFrom { get; private set; }
        public ContentType ContentType { get; set; }
        public AppointmentStatusType MeetingStatus { get; set; }
        public FileBase File { get; set; }
        public Guid? PageGuid { get; set; }
        public Rect ViewBox { get; set; }
        public bool CanEditShareNote { get; private set; }
        public bool CanEditPrivateNote { get; private set; }
        public string SourceMeeting { get; set; }
        public string SourceMeetingRoom { get; set; }
        public MediaFileLinkUrlRefresher mediaFileLinkUrlRefresher { get; private set; }
        public string MeetingTitle { get; set; }
        public bool IsForExternalView { get; set; }
        public bool CanViewFootnote { get; set; }
        public bool CanEditFootnote { get; private set; }
        public Appointment Appointment { get; set; }
        public MeetingRoom MeetingRoom { get; set; }
        public IDesktopCaptureEventListener DesktopCaptureListener { get; set; }
        public IBookmarkController BookmarkController { get; set; }
        public TimeSpan PlayTimePosition { get; set; }
        public ILibraryMeetingOrRoomFileViewController LibraryMeetingOrRoomFileViewController { get; set; }

        public Rect ControlRectRequestingView { get; set; }
        public IBookmarkListController BookmarkListController { get; set; }

        public ViewContentArgs(FileBase file, ContentFrom contentFrom, bool canEditShareNote = true, bool canEditPrivateNote = true, MediaFileLinkUrlRefresher mediaFileLinkUrlRefresher = null, bool canEditFootnote = false)
        {
            File = file;
            ContentFrom = contentFrom;
            CanEditShareNote = canEditShareNote;
            CanEditPrivateNote = canEditPrivateNote;
            this.mediaFileLinkUrlRefresher = mediaFileLinkUrlRefresher;
            CanEditFootnote = canEditFootnote;

            // The file is dereferenced here, so it must not be null. Files in the Notes category
            // open as independent notes, and every other category opens as a document.
            if (file.FileCategory == FileCategory.Notes)
            {
                ContentType = ContentType.IndependentNote;
            }
            else
            {
                ContentType = ContentType.Document;
            }
        }

        /// <summary>
        /// Lets the refresher be replaced after construction even though its setter is private.
        /// </summary>
        internal void UpdateMediaFileLinkUrlRefresher(MediaFileLinkUrlRefresher _mediaFileLinkUrlRefresher)
        {
            mediaFileLinkUrlRefresher = _mediaFileLinkUrlRefresher;
        }

        /// <summary>
        /// Does nothing when no bookmark list controller is set. Media files lose both note rights,
        /// and other files take the rights the controller reports.
        /// </summary>
        internal void ViewingBookmarkUpdateEditNoteRights(bool forMediaFile = false)
        {
            if(BookmarkListController == null)
                return;

            if(forMediaFile)
            {
                CanEditShareNote = false;
                CanEditPrivateNote = false;
            }
            else
            {
                CanEditShareNote = BookmarkListController.CanEditShareNote;
                CanEditPrivateNote = BookmarkListController.CanEditPrivateNote;
            }
        }
    }
}
