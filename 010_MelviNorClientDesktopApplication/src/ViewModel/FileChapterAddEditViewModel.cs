using System;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The popup that adds a chapter to a file, or edits one of its chapters. A new chapter starts
    /// and ends at the page shown; the page shown can also be taken as start or end. Saving hands
    /// the chapter to the list (a new one through AddChapterItemNotification, an edited one through
    /// DoneUpdateChapterItemNotification); cancelling closes the popup.
    /// </summary>
    internal class FileChapterAddEditViewModel : ModelBase
    {
        private readonly AbstractFileViewModel fileViewModel;
        private readonly FileChapterListItemViewModel selectedChapter;

        private int leftPosition;
        private string chapterName;
        private int startPage;
        private int endPage;
        private string memo;
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;
        private RelayCommand setStartPageCommand;
        private RelayCommand setEndPageCommand;

        public event EventHandler<FileChapterBase> AddChapterItemNotification;
        public event EventHandler CloseAddChapterViewNotification;
        public event EventHandler<DoneUpdateChapterItemArgs> DoneUpdateChapterItemNotification;

        public FileChapterAddEditViewModel(AbstractFileViewModel fileViewModel, FileChapterListItemViewModel selectedChapter = null)
        {
            this.fileViewModel = fileViewModel;
            this.selectedChapter = selectedChapter;

            if (selectedChapter == null)
            {
                // A new chapter starts as the single current page, so it is valid as soon as it
                // has a name.
                startPage = endPage = CurrentPageOrder;
                chapterName = string.Empty;
                memo = string.Empty;
            }
            else
            {
                var detail = selectedChapter.FileChapterDetail;
                chapterName = detail.ChapterName;
                startPage = detail.StartPageNum;
                endPage = detail.EndPageNum;
                memo = detail.Memo;
            }
        }

        public bool IsEditing
        {
            get { return selectedChapter != null; }
        }

        /// <summary>
        /// Where the popup opens, next to the button that opened it.
        /// </summary>
        public int LeftPosition
        {
            get { return leftPosition; }
            set { SetProperty(ref leftPosition, value); }
        }

        public string ChapterName
        {
            get { return chapterName; }
            set { SetProperty(ref chapterName, value); }
        }

        public int StartPage
        {
            get { return startPage; }
            set { SetProperty(ref startPage, value); }
        }

        public int EndPage
        {
            get { return endPage; }
            set { SetProperty(ref endPage, value); }
        }

        public string Memo
        {
            get { return memo; }
            set { SetProperty(ref memo, value); }
        }

        public int PageCount
        {
            // This is 0 while the file has no page list.
            get { return fileViewModel.File.Pages == null ? 0 : fileViewModel.File.Pages.Count; }
        }

        private int CurrentPageOrder
        {
            get
            {
                var page = fileViewModel.SelectedPage == null ? null : fileViewModel.SelectedPage.SelectedItem;
                // With no page selected, page 1 is used. PageOrder is taken as the 1-based page
                // number that IsValid checks against.
                return page == null ? 1 : page.Page.PageOrder;
            }
        }

        /// <summary>
        /// A chapter needs a name and a range of pages of the file, start before end.
        /// </summary>
        private bool IsValid
        {
            get
            {
                // Example for a 10-page file: 3–3 and 1–10 are valid, while 0–2, 5–4 and 3–11 are
                // not. A whitespace-only name fails. With Pages null, PageCount is 0 and nothing
                // is valid.
                return !string.IsNullOrWhiteSpace(ChapterName) && StartPage >= 1 && StartPage <= EndPage && EndPage <= PageCount;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(p =>
                {
                    // A new chapter carries Guid.Empty as its id. The name is saved trimmed, and
                    // IsValid has already ensured it is not null or blank.
                    var chapter = new FileChapterBase()
                    {
                        ChapterId = IsEditing ? selectedChapter.FileChapterDetail.ChapterId : Guid.Empty,
                        ChapterName = ChapterName.Trim(),
                        StartPageNum = StartPage,
                        EndPageNum = EndPage,
                        Memo = Memo
                    };

                    if (IsEditing)
                    {
                        // The edited list item is identified by the selected item's hash code.
                        // Unlike the add path, no close notification is raised here.
                        EventHandlerHelper.RaiseEvent(DoneUpdateChapterItemNotification, this, new DoneUpdateChapterItemArgs()
                        {
                            updatedDetails = chapter,
                            ListItemHashCode = selectedChapter.GetHashCode()
                        });
                    }
                    else
                    {
                        EventHandlerHelper.RaiseEvent(AddChapterItemNotification, this, chapter);
                        EventHandlerHelper.RaiseEvent(CloseAddChapterViewNotification, this);
                    }
                }, p => IsValid));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    EventHandlerHelper.RaiseEvent(CloseAddChapterViewNotification, this);
                }));
            }
        }

        public ICommand SetStartPageCommand
        {
            get
            {
                return setStartPageCommand ?? (setStartPageCommand = new RelayCommand(p =>
                {
                    // Moving the start past the end pulls the end along, so StartPage <= EndPage
                    // still holds. Start 2, end 4, current page 7 gives 7–7.
                    StartPage = CurrentPageOrder;
                    if (EndPage < StartPage)
                    {
                        EndPage = StartPage;
                    }
                }));
            }
        }

        public ICommand SetEndPageCommand
        {
            get
            {
                return setEndPageCommand ?? (setEndPageCommand = new RelayCommand(p =>
                {
                    // Moving the end before the start pulls the start along. Start 5, end 8,
                    // current page 3 gives 3–3.
                    EndPage = CurrentPageOrder;
                    if (StartPage > EndPage)
                    {
                        StartPage = EndPage;
                    }
                }));
            }
        }

        protected override void OnDispose()
        {
            // Dropping the subscribers means the popup keeps no references to their handlers after
            // disposal.
            AddChapterItemNotification = null;
            CloseAddChapterViewNotification = null;
            DoneUpdateChapterItemNotification = null;
            base.OnDispose();
        }
    }
}
