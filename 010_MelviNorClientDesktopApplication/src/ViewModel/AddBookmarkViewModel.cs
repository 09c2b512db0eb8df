/*
 * Drives a panel that adds or edits one bookmark. DisplayAddBookmark stores the bookmark, marks it
 * for the meeting list or the personal list and shows the panel. AddBookmarkCommand builds a
 * request from that bookmark, sends it to the room endpoint or the meeting endpoint, refreshes an
 * optional bookmark list on success and closes the panel. CancelCommand closes without saving.
 * Both close paths go through ClosePanel, which hides the panel and raises ClosedAddBookmarkPanel.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AddBookmarkViewModel : ModelBase
    {
        private readonly IBookmarkController BookmarkController;
        private readonly IAPIService APIService;
        private BookmarkScreenDisplayed BookmarkScreenDisplayed;
        private readonly IDialogPerWindow _DialogPerWindow;
        private readonly IBookmarkListController _BookmarkListController;

        private bool isFacilitatorRole;

        public AddBookmarkViewModel(IAPIService apiService, IBookmarkController bookmarkController, BookmarkScreenDisplayed screen, IDialogPerWindow dialogPerWindow, IBookmarkListController bookmarkListController = null)
        {
            this.APIService = apiService;
            this.BookmarkController = bookmarkController;
            // The role is copied once here; a later change on the controller does not reach this
            // view model.
            this.IsFacilitatorRole = (bookmarkController).IsFacilitatorRole;
            this.BookmarkScreenDisplayed = screen;
            this._DialogPerWindow = dialogPerWindow;
            this._BookmarkListController = bookmarkListController;
        }

        public event EventHandler ClosedAddBookmarkPanel;


        public bool IsFacilitatorRole
        {
            set { SetProperty(ref isFacilitatorRole, value); }
            get { return isFacilitatorRole; }
        }

        private Visibility addBookmarkVisibility = Visibility.Collapsed;
        public Visibility AddBookmarkVisibility { get { return addBookmarkVisibility; } set { SetProperty(ref addBookmarkVisibility, value); } }
        private BookmarkBase bookmarkDetails;
        public BookmarkBase BookmarkDetails { get { return bookmarkDetails; } set { SetProperty(ref bookmarkDetails, value); } }

        private bool isAddingBookmark;

        private RelayCommand addBookmarkCommand;
        /// <summary>
        ////  Command to action the Add Bookmark for a Meeting or Room
        /// </summary>
        public ICommand AddBookmarkCommand
        {
            get
            {
                return addBookmarkCommand ?? (addBookmarkCommand = new RelayCommand(async p =>
                {
                    // While this flag is true, the command's CanExecute returns false, so a second
                    // click cannot send a duplicate request.
                    isAddingBookmark = true;
                    BookmarkMeta payload;
                    // Any bookmark that is not a MediaBookmark must be a DocumentBookmark, or the
                    // cast throws.
                    if (BookmarkDetails is MediaBookmark)
                    {
                        payload = ((MediaBookmark)BookmarkDetails).ToMeta();
                        if (BookmarkScreenDisplayed == BookmarkScreenDisplayed.EditScreen)
                        {
                            // On the edit screen the request is cut down to the file, list type
                            // and memo; documents also keep PageGuid so the page stays identified.
                            payload = new BookmarkMeta() { FileId = payload.FileId, BookmarkListType = payload.BookmarkListType, Memo = payload.Memo };
                        }
                    }
                    else
                    {
                        payload = ((DocumentBookmark)BookmarkDetails).ToMeta();
                        if (BookmarkScreenDisplayed == BookmarkScreenDisplayed.EditScreen)
                        {
                            payload = new BookmarkMeta() { FileId = payload.FileId, PageGuid = payload.PageGuid, BookmarkListType = payload.BookmarkListType, Memo = payload.Memo };
                        }
                    }

                    AsyncResult<Boolean> response;
                    // The room endpoint is used only for a new bookmark in a single-meeting room
                    // that has an ID; edits and every other case go to the meeting endpoint with
                    // MeetingId.
                    if (BookmarkScreenDisplayed != BookmarkScreenDisplayed.EditScreen && BookmarkController.RoomID.HasValue && BookmarkController.RoomType.Equals(MeetingRoomType.SingleMeeting))
                    {
                       response = await APIService.AddBookmarkRoom(payload, BookmarkController.RoomID.ToString());
                    }
                    else
                    {
                       response = await APIService.AddBookmarkMeeting(payload, BookmarkController.MeetingId.ToString());
                    }

                    // The flag is cleared before the error check, so the command is usable again
                    // whether or not the call succeeded.
                    isAddingBookmark = false;
                    // On failure the panel stays open after the logged message and the dialog, so
                    // the user can try again.
                    if (response.HasError)
                    {
                        App.logger.ErrorFormat("Failed to Add Bookmark. \r\n\t\t\t{0} \r\n\t\t\t {1}", response.ErrorMessage, response.Exception);
                        await _DialogPerWindow.ShowMessage(Strings.Bookmark_Err_Add);
                        return;
                    }
                    if (this._BookmarkListController != null)
                    {
                        this._BookmarkListController.RefreshBookmarkList();
                    }

                    ClosePanel();
                    
                },
                p =>
                {
                    if (isAddingBookmark) return false;
                    return true;
                }));
            }
        }

        private RelayCommand cancelCommand;

        /// <summary>
        ////  Command to close Add Bookmark window without action
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    // The parameter, when given, is read as a Visibility; a Visible value leaves
                    // the panel open, while null or any other value closes it.
                    if (p != null && (Visibility)p == Visibility.Visible) return;
                    ClosePanel();
                }));
            }
        }


        /// <summary>
        ////  Public method to handle add Bookmark
        /// </summary>
        public void DisplayAddBookmark(BookmarkBase fileBookmark)
        {
            BookmarkDetails = fileBookmark;
            // Only one flag is set to true; the other keeps whatever value the bookmark already
            // had.
            if (IsFacilitatorRole) { 
                BookmarkDetails.IsMeeting = true;    // Add to Meetings Bookmark List
            } else { 
                BookmarkDetails.IsPersonal = true;   // Add to Personal Bookmark List
            }

            AddBookmarkVisibility = Visibility.Visible;
        }

        internal void ClosePanel()
        {
            // The panel is hidden before listeners hear that it closed.
            AddBookmarkVisibility = Visibility.Collapsed;
            EventHandlerHelper.RaiseEvent(ClosedAddBookmarkPanel, this);
        }
    }

}
