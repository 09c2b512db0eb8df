/*
 * Handles a note file whose pages all use a fixed 1280 × 960 canvas, on top of
 * AbstractFileViewModel's navigation and selection. CreatePage links each file page to its share
 * and private note pages and to an ink view model of that size. CreateNewPage asks the page guide
 * controller for a page after the selected one, refreshes the file's page list with the returned
 * ids, and selects the new page. DeletePageCommand passes a page id to the same controller.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Utilities;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class NoteFileViewModel : AbstractFileViewModel
    {
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        private RelayCommand _DeletePageCommand;

        public ICommand DeletePageCommand
        {
            get
            {
                if (_DeletePageCommand is null)
                {
                    _DeletePageCommand = new RelayCommand(
                        (p) => 
                        { 
                            // The command parameter's text is parsed as a Guid. A null parameter
                            // throws NullReferenceException, and text that is not a Guid throws
                            // FormatException.
                            PageGuideController.DeleteNotePageAsync(File.FileGuid, new Guid(p.ToString())); 
                        });
                }
                return _DeletePageCommand;
            }
        }

        public NoteFileViewModel(NoteFile file, IPageGuideController pageGuideController, INoteEventListener noteEventListener, INavigateEventListener navigateListener,
            ITOPageViewListener toPageViewListener, IFileOperationModelEventListener fileOperationListener, InkModel inkModel,	IRepository repository,
            IFootnoteController footnoteController,	IDialogPerWindow dialogPerWindow, IDesktopCaptureEventListener desktopCaptureListener = null,
            IPreviewContentExternalViewController previewContentExternalViewController = null, IBookmarkListController bookmarkListController = null, ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null, bool? isRightSide=null)
            : base(file, pageGuideController, noteEventListener, navigateListener, toPageViewListener, fileOperationListener, inkModel, 
                  repository, footnoteController, dialogPerWindow,desktopCaptureListener, previewContentExternalViewController,
                  bookmarkListController,libraryMeetingOrRoomFileViewController,isRightSide)
        {
        }

        //It is used to creat New Page for no paging file
        protected override DocumentPageViewModel CreatePage(FileBase file, FilePage page)
        {
            // Both note pages are found by the page's guid and used without null checks, so both
            // must exist.
            var sharedNotePage = file.CurrentShareNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            var privateNotePage = file.CurrentPrivateNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            // Sizes are fixed instead of taken from the page, so every note page and its ink
            // canvas share 1280 × 960.
            sharedNotePage.UpdateSize(1280.0, 960.0);
            privateNotePage.UpdateSize(1280.0, 960.0);
            page.ShareNotePage = sharedNotePage;
            page.PrivateNotePage = privateNotePage;

            Func<DocumentPageViewModel, InkViewModel> createInkViewModel = parent =>
            {
                // Unlike the media view, this passes the desktop capture listener and this view
                // model to the ink view model.
                var vm = InkViewModel.CreateInkViewModel(this.InkModel, parent,
                    this.noteEventListener.NotePageEventListener, 
                    this.DesktopCaptureListener,
                    this);
                vm.Width = 1280.0;
                vm.Height = 960.0;
                return vm;
            };

            // IsRightSide is copied so the page view model matches this view's side.
            return new DocumentPageViewModel(
              file,
              page,
              this.InkModel,
              this.navigateListener,
              this.FileOperationListener,
              createInkViewModel,
              this.repository,
              null, this._DialogPerWindow)
            { IsRightSide = IsRightSideView };
        }

        //It is used to creat New page 
        protected override async void CreateNewPage()
        {
            // The flag stays set for the whole request. The finally block clears it on every path,
            // including each early return.
            IsRequestingCreatNewPage = true;
            try
            {
                var noteFile = File as NoteFile;
                if (noteFile == null)
                {
                    return;
                }

                // With 100 or more pages, no page is created and the message shows the limit of
                // 100.
                if (IsPageLimitOver(noteFile))
                {
                    await this._DialogPerWindow.ShowMessage(string.Format(Strings.Create_NotePage_ErrorMessage_PageLimit, 100));
                    return;
                }

                Guid? guid = null;  // 記錄插入點
                // With no selected page, guid stays null and the controller gets no insertion
                // point.
                var currentPage = SelectedPage.SelectedItem;
                if (currentPage is not null)
                {
                    if (File.CurrentPrivateNote.CreateStatus == CreateStatus.CreateFailed)
                    { 
                        return; // 暫時修正 作業系統介面停滯(Freeze)超過 "數分鐘"，程式才出現 Crash
                    }
                    guid = currentPage.Page.PageGuid;
                }
                var newPage = await PageGuideController.CreateNotePageAsync(noteFile, guid);
                // A failed creation leaves the page list and the selection unchanged.
                if (!newPage.IsCreatedSuccessfully)
                {
                    return;
                }

                string sourceMeeting = null;
                string sourceMeetingRoom = null;
                // Meeting and room ids are passed as strings, or as null when they are absent.
                if (noteFile.SourceMeeting.HasValue)
                {
                    sourceMeeting = noteFile.SourceMeeting.ToString();
                }

                if (noteFile.SourceMeetingRoom.HasValue)
                {
                    sourceMeetingRoom = noteFile.SourceMeetingRoom.ToString();
                }
                noteFile.RefreshNotePageList(newPage.PageGuidList, sourceMeeting, sourceMeetingRoom);

                // The new page is selected by its guid only after the page list has been
                // refreshed.
                this.ChangePage(newPage.NewPageGuid);
            }
            finally
            {
                IsRequestingCreatNewPage = false;
            }
        }

        /// <summary>
        /// Uses &gt;= 100, so a file that already has 100 pages is refused, while one with 99 may
        /// add one more.
        /// </summary>
        private bool IsPageLimitOver(NoteFile notFile)
        {
            return notFile.Pages.Count >= 100;
        }
    }
}
