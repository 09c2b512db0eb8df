/*
 * Presents a screen-share note as a document whose pages carry both a shared and a private ink
 * note, for drawing over a shared screen. The constructor hands the base view model a footnote
 * controller and a dialog host from the Disable/NoWindow families. `CreatePage` runs once per
 * page: it links the page to its note pages by GUID and supplies a factory for that page's ink
 * layer. `SetVideoVM` and `UpdatePageSize` then act on the first and the selected page.
 */
using log4net;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AppShareNoteFileViewModel : AbstractFileViewModel
    {
        /// <summary>
        /// Backing field for `Background`; the setter raises a change notification only when a
        /// different brush is assigned.
        /// </summary>
        private Brush _background;
        public override Brush Background
        {
            get
            {
                return _background;
            }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }
        public bool IsScreenShareReceiverSide { get; set; }
        public AppShareNoteFileViewModel(AppShareNoteFile file, IPageGuideController pageGuideController, INoteEventListener noteEventListener, INavigateEventListener navigateListener, ITOPageViewListener toPageViewListener, IFileOperationModelEventListener fileOperationListener, InkModel inkModel, IRepository repository) : base(file, pageGuideController, noteEventListener, navigateListener, toPageViewListener, fileOperationListener, inkModel, repository, new DisableFootnoteController(), new NoWindowDialogPerWindow())
        {
        }

        /// <summary>
        /// Attaches the video view model to the first page only. Any exception, such as the one
        /// raised when no pages exist yet, is logged and not rethrown.
        /// </summary>
        public void SetVideoVM(VideoViewModel _videoVM)
        {
            try
            {
                this.Pages.TargetValue[0].SetVideoViewModel(_videoVM);
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("AppShareNoteFileVM SetVideoVM Exception: {0} \r\n ->{1} \r\n ->{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }

        /// <summary>
        /// Resizes only the currently selected page, so the result depends on which page is
        /// selected when the call is made.
        /// </summary>
        public void UpdatePageSize(int newWidth, int newHeight)
        {
            SelectedPage.SelectedItem.UpdateAppShareNotePageSize(newWidth, newHeight);
        }


        /// <summary>
        /// Finds the shared and private note pages whose `PageGuid` equals this page's, sizes them
        /// to the page's width and height, and stores them on the page. This is done before the
        /// page view model is built.
        /// </summary>
        protected override DocumentPageViewModel CreatePage(FileBase file, FilePage page)
        {
            var ShareNotePage = file.CurrentShareNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            ShareNotePage.UpdateSize(page.Width, page.Height);
            page.ShareNotePage = ShareNotePage;

            var PrivateNotePage = file.CurrentPrivateNote.Pages.FirstOrDefault(p => p.PageGuid == page.PageGuid);
            PrivateNotePage.UpdateSize(page.Width, page.Height);
            page.PrivateNotePage = PrivateNotePage;

            // The page view model calls this factory with itself as parent. The ink layer is sized
            // to the same width and height as the page, so strokes line up with it.
            Func<DocumentPageViewModel, InkViewModel> creator = parent =>
            {
                var vm = InkViewModel.CreateInkViewModel(InkModel, parent, noteEventListener.NotePageEventListener);
                
                vm.Width = page.Width;
                vm.Height = page.Height;
                return vm;
            };
            return new DocumentPageViewModel(file, page, InkModel, navigateListener, FileOperationListener, creator, repository);
        }
    }
}
