/*
 * Builds the view model for one page of a document file and exposes one bindable display flag.
 * CreatePage finds the share-note and private-note pages that carry the same PageGuid as the file
 * page and sizes both to the page's maximum zoom size. It attaches both to the page and returns a
 * DocumentPageViewModel that is wired to services held by the base class. The ink view model is
 * not built here; a factory is passed that the page view model runs later.
 */
using System;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class DocumentFileViewModel : AbstractFileViewModel
    {
        public DocumentFileViewModel(DocumentFile file, IPageGuideController pageGuideController, INoteEventListener noteEventListener, INavigateEventListener navigateListener, ITOPageViewListener toPageViewListener, IFileOperationModelEventListener fileOperationListener, InkModel inkModel, IRepository repository, IFootnoteController footnoteController, IDialogPerWindow dialogPerWindow, IDesktopCaptureEventListener desktopCaptureListener = null, IPreviewContentExternalViewController previewContentExternalViewController = null, IBookmarkListController bookmarkListController = null, ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null, bool? isRightSide = null)
            : base(file, pageGuideController, noteEventListener, navigateListener, toPageViewListener, fileOperationListener, inkModel, repository, footnoteController, dialogPerWindow, desktopCaptureListener, previewContentExternalViewController, bookmarkListController, libraryMeetingOrRoomFileViewController, isRightSide)
        {
        }

        /// <summary>
        /// Gives the note pages and the ink canvas the same size, MaxZoomWidth by MaxZoomHeight, so
        /// their sizes agree. The note pages must be attached to the FilePage before the page view
        /// model is built from it.
        /// </summary>
        protected override DocumentPageViewModel CreatePage(FileBase file, FilePage page)
        {
            // Note pages are matched to the file page only by PageGuid, once in each of the file's
            // current share and private notes.
            var shareNotePageInFile = file.CurrentShareNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            var privateNotePageInFile = file.CurrentPrivateNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            shareNotePageInFile.UpdateSize(page.MaxZoomWidth, page.MaxZoomHeight);
            privateNotePageInFile.UpdateSize(page.MaxZoomWidth, page.MaxZoomHeight);
            page.ShareNotePage = shareNotePageInFile;
            page.PrivateNotePage = privateNotePageInFile;
            // The factory is stored, not run. DocumentPageViewModel calls it on the first read of
            // its InkViewModel property and passes itself as the parent.
            Func<DocumentPageViewModel, InkViewModel> inkViewModelCreator = (parent) =>
            {
                var inkViewModel = InkViewModel.CreateInkViewModel(InkModel, parent, noteEventListener.NotePageEventListener, DesktopCaptureListener, this);
                inkViewModel.Width = page.MaxZoomWidth;
                inkViewModel.Height = page.MaxZoomHeight;
                return inkViewModel;
            };
            // IsRightSide comes from this view's IsRightSideView. When it is true, the page's
            // Navigate returns without telling any listener.
            return new DocumentPageViewModel(file, page, InkModel, this.navigateListener, this.FileOperationListener, inkViewModelCreator, this.repository, dialogPerWindow: this._DialogPerWindow)
            {
                IsRightSide = IsRightSideView
            };
        }

        /// <summary>
        /// Backing field for the flag below. SetProperty is used so that bound views are notified
        /// only when the value changes.
        /// </summary>
        private bool haveFileChaptersInMeetingOnListDisplay;
        public bool HaveFileChaptersInMeetingOnListDisplay
        {
            get { return haveFileChaptersInMeetingOnListDisplay; }
            set
            {
                this.SetProperty(ref this.haveFileChaptersInMeetingOnListDisplay, value);
            }
        }
    }
}
