using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Builds the view model that shows a file, by the file's kind, with the listeners and
    /// controllers of the screen that shows it (a meeting, or a preview with listeners that do
    /// nothing).
    /// </summary>
    internal class ContentViewModelFactory
    {
        private readonly IRepository repository;
        private readonly InkModel inkModel;
        private readonly INoteEventListener noteEventListener;
        private readonly INavigateEventListener navigateListener;
        private readonly IMediaNavigateEventListener mediaNavigateListener;
        private readonly IPageGuideController pageGuideController;
        private readonly ITOPageViewListener toPageViewListener;
        private readonly IFileOperationModelEventListener fileOperationListener;
        private readonly IFootnoteController footnoteController;
        private readonly IDialogPerWindow dialogPerWindow;
        private readonly IDesktopCaptureEventListener desktopCaptureListener;
        private readonly IPreviewContentExternalViewController previewContentExternalViewController;
        private readonly IBookmarkListController bookmarkListController;
        private readonly ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController;
        private readonly IWV2AudioRecordingController wv2AudioRecordingController;

        public ContentViewModelFactory(IRepository repository, InkModel inkModel, INoteEventListener noteEventListener,
            INavigateEventListener navigateListener, IMediaNavigateEventListener mediaNavigateListener,
            IPageGuideController pageGuideController, ITOPageViewListener toPageViewListener,
            IFileOperationModelEventListener fileOperationListener, IFootnoteController footnoteController,
            IDialogPerWindow dialogPerWindow, IDesktopCaptureEventListener desktopCaptureListener = null,
            IPreviewContentExternalViewController previewContentExternalViewController = null,
            IBookmarkListController bookmarkListController = null,
            ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null,
            IWV2AudioRecordingController wv2AudioRecordingController = null)
        {
            // None of the required collaborators is checked for null here, so a null one only
            // fails when a view model uses it.
            this.repository = repository;
            this.inkModel = inkModel;
            this.noteEventListener = noteEventListener;
            this.navigateListener = navigateListener;
            this.mediaNavigateListener = mediaNavigateListener;
            this.pageGuideController = pageGuideController;
            this.toPageViewListener = toPageViewListener;
            this.fileOperationListener = fileOperationListener;
            this.footnoteController = footnoteController;
            this.dialogPerWindow = dialogPerWindow;
            // The last five collaborators are optional. When they are not given they stay null and
            // are handed on as null to the view models.
            this.desktopCaptureListener = desktopCaptureListener;
            this.previewContentExternalViewController = previewContentExternalViewController;
            this.bookmarkListController = bookmarkListController;
            this.libraryMeetingOrRoomFileViewController = libraryMeetingOrRoomFileViewController;
            this.wv2AudioRecordingController = wv2AudioRecordingController;
        }

        /// <summary>
        /// Returns null for a kind of file that has no view here.
        /// </summary>
        public ContentViewModel CreateContent(FileBase file, bool isRightSide = false)
        {
            // The type checks run in order, and the first match returns.
            var documentFile = file as DocumentFile;
            if (documentFile != null)
            {
                // Document and note views take the same collaborators in the same order, with
                // isRightSide last.
                return new DocumentFileViewModel(documentFile, pageGuideController, noteEventListener, navigateListener, toPageViewListener,
                    fileOperationListener, inkModel, repository, footnoteController, dialogPerWindow, desktopCaptureListener,
                    previewContentExternalViewController, bookmarkListController, libraryMeetingOrRoomFileViewController, isRightSide);
            }

            var noteFile = file as NoteFile;
            if (noteFile != null)
            {
                return new NoteFileViewModel(noteFile, pageGuideController, noteEventListener, navigateListener, toPageViewListener,
                    fileOperationListener, inkModel, repository, footnoteController, dialogPerWindow, desktopCaptureListener,
                    previewContentExternalViewController, bookmarkListController, libraryMeetingOrRoomFileViewController, isRightSide);
            }

            var mediaFile = file as MediaFile;
            if (mediaFile != null)
            {
                // Media views get the media navigate listener instead of the page guide, page view
                // and navigate listeners. They get no desktop capture listener and no library
                // controller. They are the only ones given the audio recording controller.
                return new MediaFileViewModel(mediaFile, inkModel, repository, mediaNavigateListener, footnoteController, noteEventListener,
                    fileOperationListener, dialogPerWindow, previewContentExternalViewController, bookmarkListController, isRightSide,
                    wv2AudioRecordingController);
            }

            // Any other FileBase type gets null here. So does a null file, since "as" yields null
            // for null.
            return null;
        }
    }
}
