/*
 * Drives a bookmark panel. It loads the meeting, facilitator or personal bookmark list from the
 * REST service into an observable collection, which the view binds through a default collection
 * view, and lets the user open, delete and reorder entries. The three list-type commands set the
 * selected type and then reload. Every reload, delete and reorder reads the same controller state
 * (room ID, room type, meeting ID) to choose between a room endpoint and a meeting endpoint.
 * Reordering is a mode: the sort command toggles IsSorting and the items' drag flags, the drag
 * source moves items, and the update command sends the order recorded at load time together with
 * the current order. Busy flags checked in CanExecute, plus InvalidateRequerySuggested on the
 * dispatcher, keep commands from overlapping.
 */
#region << Using >>

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using static MelviNor.Client.Desktop.Application.Model.Data.BookmarkBase;

#endregion << Using >>

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;
    using Application = System.Windows.Application;

    class BookmarkListViewModel : ModelBase
    {
        /// <summary>
        /// Raised by the view command with the file ID plus either a media play position or a
        /// document page and view box, so the listener can open the bookmark's target.
        /// </summary>
        public event EventHandler<ViewBookmarkArgs> ViewBookmarkNotification;

        #region << Private Member Definitions >>

        /// <summary>
        /// Supplies the role, the add-icon permission and the room or meeting identity that every
        /// server call uses to pick its endpoint.
        /// </summary>
        private readonly Model.IBookmarkController BookmarkController;
        private readonly IAPIService APIService;
        /// <summary>
        /// Shows the confirmation and error message dialogs; it is either injected or taken from
        /// the running App.
        /// </summary>
        private readonly IDialogPerWindow _DialogPerWindow;
        private BookmarkDragHandler BookmarkDragHandler;

        #endregion << Private Member Definitions >>

        #region << Constructor >>

        public BookmarkListViewModel(IAPIService apiService, Model.IBookmarkController bookmarkController, 
            BookmarkScreenDisplayed screenDisplayed,  IDialogPerWindow dialogPerWindow = null)
        {
            BookmarkController = bookmarkController;
            APIService = apiService;
            IsFacilitatorRole = BookmarkController.IsFacilitatorRole;
            BookmarkList = new ObservableCollection<BookmarkListItemViewModel>();
            // Registers a new lock object with WPF for cross-thread access to the list; the view
            // reads the list through the default collection view taken on the next line.
            BindingOperations.EnableCollectionSynchronization(BookmarkList, new object());
            BookmarkListCollectionView = CollectionViewSource.GetDefaultView(BookmarkList);

            this.BookmarkScreenDisplayed = screenDisplayed;
            // Holds bookmark IDs in the order the server returned them; this is sent as the
            // original order when a reorder is saved.
            OriginalBookmarkOrderList = new List<string>();
            BookmarkDragHandler = new BookmarkDragHandler();

            // Without an injected dialog service, Application.Current must be the App type,
            // because the value comes from its DialogPerWindowManager.
            if (dialogPerWindow == null)
            {
                _DialogPerWindow = (Application.Current as App).DialogPerWindowManager;
            }
            else
            {
                _DialogPerWindow = dialogPerWindow;
            }
        }

        #endregion << Constructor >>

        #region << Properties >>
        public BookmarkScreenDisplayed BookmarkScreenDisplayed { get; set; }
        private ObservableCollection<BookmarkListItemViewModel> BookmarkList { get; set; }
        private List<string> OriginalBookmarkOrderList { get; set; }
        /// <summary>
        /// Computed from the controller with no change notification of its own, so
        /// DisplayBookmarkListView raises PropertyChanged for it by name.
        /// </summary>
        public bool CanDisplayAddBookmarkIcon { get { return BookmarkController.CanDisplayAddBookmarkIcon;} }

        private ICollectionView bookmarkListCollectionView;
        public ICollectionView BookmarkListCollectionView
        {
            get
            {
                return bookmarkListCollectionView;
            }
            private set
            {
                bookmarkListCollectionView = value;
                OnPropertyChanged("BookmarkListCollectionView");
            }
        }

        private bool isFacilitatorRole;
        public bool IsFacilitatorRole
        {
            get { return isFacilitatorRole; }
            set { SetProperty(ref isFacilitatorRole, value, "IsFacilitatorRole"); }
        }

        private Model.Data.BookmarkListType bookmarkListTypeSelected;
        public Model.Data.BookmarkListType BookmarkListTypeSelected
        {
            get { return bookmarkListTypeSelected; }
            set 
            {
                // Runs only on a real change, and then exactly one of the three selection flags
                // becomes true, so the view's list-type buttons act as a radio group; a value
                // outside the three cases leaves the flags as they were.
                if (SetProperty(ref bookmarkListTypeSelected, value, "BookmarkListTypeSelected"))
                {
                    switch (bookmarkListTypeSelected)
                    {
                        case Model.Data.BookmarkListType.Meeting:
                            IsMeetingSelected = true;
                            IsFacilitatorSelected = false;
                            IsPersonalSelected = false;
                            break;
                        case Model.Data.BookmarkListType.Facilitator:
                            IsFacilitatorSelected = true;
                            IsMeetingSelected = false;
                            IsPersonalSelected = false;
                            break;
                        case Model.Data.BookmarkListType.Personal:
                            IsPersonalSelected = true;
                            IsMeetingSelected = false;
                            IsFacilitatorSelected = false;
                            break;
                    }
                }
            }
        }

        private bool isMeetingSelected = true;
        public bool IsMeetingSelected
        {
            get { return isMeetingSelected; }
            set { SetProperty(ref isMeetingSelected, value, "IsMeetingSelected"); }
        }

        private bool isFacilitatorSelected;
        public bool IsFacilitatorSelected
        {
            get { return isFacilitatorSelected; }
            set { SetProperty(ref isFacilitatorSelected, value, "IsFacilitatorSelected"); }
        }

        private bool isPersonalSelected;
        public bool IsPersonalSelected
        {
            get { return isPersonalSelected; }
            set { SetProperty(ref isPersonalSelected, value, "IsPersonalSelected"); }
        }

        private bool isVisible;
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                SetProperty(ref isVisible, value, "IsVisible");
            }
        }

        private bool isSorting;
        /// <summary>
        /// While true, viewing and deleting are disabled and items are draggable.
        /// </summary>
        public bool IsSorting
        {
            get
            {
                return isSorting;
            }
            set
            {
                SetProperty(ref isSorting, value, "IsSorting");
            }
        }
        #endregion << Properties >>

        #region << Bookmark System Commands >>
        private RelayCommand meetingBookmarkCommand;
        public ICommand MeetingBookmarkCommand
        {
            get
            {
                return meetingBookmarkCommand ?? (meetingBookmarkCommand = new RelayCommand(
                    async p =>
                    {
                        // The type is set before the reload because GetBookmarkList reads
                        // BookmarkListTypeSelected to choose which list to request.
                        BookmarkListTypeSelected = Model.Data.BookmarkListType.Meeting;
                        await GetBookmarkList();
                    }
                ));
            }
        }

        private RelayCommand facilitatorBookmarkCommand;
        public ICommand FacilitatorBookmarkCommand
        {
            get
            {
                return facilitatorBookmarkCommand ?? (facilitatorBookmarkCommand = new RelayCommand(
                    async p =>
                    {
                        BookmarkListTypeSelected = Model.Data.BookmarkListType.Facilitator;
                        await GetBookmarkList();
                    }
                ));
            }
        }


        private RelayCommand personalBookmarkCommand;
        public ICommand PersonalBookmarkCommand
        {
            get
            {
                return personalBookmarkCommand ?? (personalBookmarkCommand = new RelayCommand(
                    async p =>
                    {
                        BookmarkListTypeSelected = Model.Data.BookmarkListType.Personal;
                        await GetBookmarkList();
                    }
                ));
            }
        }


        /// <summary>
        /// Blocks ViewBookmarkCommand for about a second after each view, except on the library
        /// document screen, so repeated clicks do not raise the event again and again.
        /// </summary>
        private bool isViewing = false;
        private RelayCommand viewBookmarkCommand;
        public ICommand ViewBookmarkCommand
        {
            get
            {
                return viewBookmarkCommand ?? (viewBookmarkCommand = new RelayCommand(
                    async p =>
                    {
                        if (p == null)
                        {
                            return;
                        }
                        if(BookmarkScreenDisplayed!= BookmarkScreenDisplayed.LibraryDocumentViewScreen)
                        {
                            isViewing = true;
                        }
                        BookmarkListItemViewModel vm = p as BookmarkListItemViewModel;
                        // notify
                        ViewBookmarkArgs args = new ViewBookmarkArgs();
                        args.FileID = vm.BookmarkDetail.FileId;

                        // Any bookmark that is not a MediaBookmark is treated as a
                        // DocumentBookmark and supplies a page ID and view box instead of a play
                        // position.
                        if (vm.BookmarkDetail is Model.Data.MediaBookmark)
                        {
                            Model.Data.MediaBookmark mb = vm.BookmarkDetail as Model.Data.MediaBookmark;
                            args.PlayTimePosition = mb.PlayTimePosition;

                        }
                        else
                        {
                            Model.Data.DocumentBookmark db = vm.BookmarkDetail as Model.Data.DocumentBookmark;
                            args.PageID = db.PageId;
                            args.Viewbox = db.ViewBox;
                        }
                        EventHandlerHelper.RaiseEvent(ViewBookmarkNotification, this, args);
                        // The one-second pause keeps isViewing set long enough to swallow double
                        // clicks. The flag is then cleared, and WPF is told on the UI thread to
                        // re-run CanExecute so the command becomes enabled again.
                        await Task.Delay(1000);
                        if (BookmarkScreenDisplayed != BookmarkScreenDisplayed.LibraryDocumentViewScreen)
                        {
                            isViewing = false;
                        }
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            CommandManager.InvalidateRequerySuggested();
                        }));
                    }, p =>
                    {
                        // Disabled while a view is in its one-second hold or while the list is in
                        // sorting mode.
                        if (isViewing)
                        {
                            return false;
                        }
                        else if (IsSorting)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    ));
            }
        }

        private RelayCommand closePanelCommand;
        public ICommand ClosePanelCommand
        {
            get
            {
                return closePanelCommand ?? (closePanelCommand = new RelayCommand(
                    p => {
                        // Closing also leaves sorting mode but does not reload, so a dragged order
                        // that was never saved stays in the list until the next load.
                        IsVisible = false;
                        IsSorting = false;
                    }));
            }
        }

        private RelayCommand sortBookmarkListCommand;
        public ICommand SortBookmarkListCommand
        {
            get
            {
                return sortBookmarkListCommand ?? (sortBookmarkListCommand = new RelayCommand(
                    p => 
                    {
                        // Because the flag is toggled, the same command both enters and leaves
                        // sorting mode; the new value is copied to every current item's
                        // IsDraggable.
                        IsSorting = !IsSorting;
                        // Set the draggable flag for each bookmark
                        foreach (BookmarkListItemViewModel b in BookmarkList)
                        {
                            b.IsDraggable = IsSorting;
                        }
                    }, p => 
                    {
                        // Example: with zero or one bookmark there is nothing to reorder. With
                        // three, a facilitator can sort any list, while other users can sort only
                        // the personal list.
                        if (BookmarkList.Count <= 1)
                        {
                            return false;
                        }
                        else if (!IsFacilitatorRole && !IsPersonalSelected)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }));
            }
        }

        private bool isDeleting;
        private RelayCommand deleteBookmarkCommand;
        public ICommand DeleteBookmarkCommand
        {
            get
            {
                return deleteBookmarkCommand ?? (deleteBookmarkCommand = new RelayCommand(
                    async p =>
                    {
                        // isDeleting is raised before the confirmation dialog so a second delete
                        // cannot start while the dialog is open, and it is cleared on every return
                        // path.
                        isDeleting = true;
                        if (p == null)
                        {
                            isDeleting = false;
                            return;
                        }

                        if (!(p is BookmarkListItemViewModel))
                        {
                            isDeleting = false;
                            return;
                        }

                        // Only a Negative result cancels; any other dialog result goes on to
                        // delete.
                        MessageDialogResult OperationSelected = await AskDeleteBookmark();
                        if (OperationSelected == MessageDialogResult.Negative)
                        {
                            isDeleting = false;
                            return;
                        }

                        BookmarkListItemViewModel vm = p as BookmarkListItemViewModel;

                        // The result is not checked here because DeleteBookmarkItem shows its own
                        // error dialog on failure.
                        await DeleteBookmarkItem(vm.BookmarkDetail.BookmarkId);
                        isDeleting = false;

                    }, p =>
                    {
                        if (isDeleting)
                        {
                            return false;
                        }
                        else if (IsSorting)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }));
            }
        }

        private bool isUpdatingSort;
        private RelayCommand updateBookmarkListOrderCommand;
        public ICommand UpdateBookmarkListOrderCommand
        {
            get
            {
                return updateBookmarkListOrderCommand ?? (updateBookmarkListOrderCommand = new RelayCommand(
                    async p =>
                    {
                        // The command stays disabled while the save runs.
                        isUpdatingSort = true;
                        // Update new sort order
                        bool ret = await ChangeOrderBookmarkListItem();
                        // On failure the list stays in sorting mode with the dragged order, so the
                        // user can retry or cancel.
                        if (!ret)
                        {
                            isUpdatingSort = false;
                            return;
                        }

                        // Change the sort flag
                        isUpdatingSort = false;
                        // Sorting mode ends before the reload, and the reload then replaces the
                        // items, along with their drag flags, with the server's list in its saved
                        // order.
                        IsSorting = false;

                        //Refresh bookmark list
                        await GetBookmarkList();

                    }, p =>
                    {
                        if (isUpdatingSort)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    ));
            }
        }

        private RelayCommand cancelBookmarkListOrderCommand;
        public ICommand CancelBookmarkListOrderCommand
        {
            get
            {
                // Cancelling discards the dragged order by rebuilding the list from the server,
                // which also resets OriginalBookmarkOrderList.
                return cancelBookmarkListOrderCommand ?? (cancelBookmarkListOrderCommand = new RelayCommand(
                    async p =>
                    {
                        // Leave sorting mode
                        IsSorting = false;

                        //Refresh bookmark list
                        await GetBookmarkList();
                    }));
            }
        }

        private IDragSource bookmarkDragCommand;
        public IDragSource BookmarkDragCommand
        {
            get
            {
                if (bookmarkDragCommand == null)
                {
                    // Created once on first read; each drag start on an item is passed to the
                    // shared BookmarkDragHandler.
                    bookmarkDragCommand = new RelayDragCommand((DragInfo param) =>
                    {
                        BookmarkDragHandler.StartDrag(param);
                    }
                    );
                }

                return bookmarkDragCommand;
            }
        }

        private RelayCommand refreshBookmarkListCommand;
        public ICommand RefreshBookmarkListCommand
        {
            get
            {
                return refreshBookmarkListCommand ?? (refreshBookmarkListCommand = new RelayCommand(
                       async p =>
                       {
                           // refresh bookmark list
                           await GetBookmarkList();
                           
                       }));
            }
        }
        #endregion << Bookmark System Commands >>


        #region << Public Methods >>

        /// <summary>
        /// Declared async void, so callers cannot await the load. Outside the library document
        /// screen, each opening resets the list type to Meeting before loading.
        /// </summary>
        public async void DisplayBookmarkListView()
        {
            IsVisible = true;
            if (BookmarkScreenDisplayed != BookmarkScreenDisplayed.LibraryDocumentViewScreen)
            {
                BookmarkListTypeSelected = Model.Data.BookmarkListType.Meeting;
            }
            // Makes the binding re-read the computed add-icon flag each time the panel opens.
            OnPropertyChanged("CanDisplayAddBookmarkIcon");
            await GetBookmarkList();
        }

        #endregion << Public Methods >>



        #region << Private Methods >>

        private async Task<MessageDialogResult> AskDeleteBookmark()
        {
            // Animations are turned off, and the two buttons take the OK and Cancel resource
            // texts.
            MetroDialogSettings mds = new MetroDialogSettings()
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Resources.Strings.OK_Button,
                NegativeButtonText = Resources.Strings.Cancel
            };

            return await _DialogPerWindow.ShowMessage(Resources.Strings.Bookmark_AskDelete, MessageDialogStyle.AffirmativeAndNegative, mds, MessageDialogResult.FirstAuxiliary, false);

        }

        private async Task DisplayErrorMessage(string message)
        {
            await _DialogPerWindow.ShowMessage(message);
        }
        
        /// <summary>
        /// Incremented by each GetBookmarkList call. If a load's captured number no longer matches
        /// when its request returns, that load is stale and its result is discarded.
        /// </summary>
        private int bookmarkLoadVersion;

        private async Task<bool> GetBookmarkList()
        {
            DebugLogger("GetBookmarkList async");
            // Example: call A takes version 1 and awaits, then call B takes version 2. When A's
            // response arrives, 1 differs from 2, so A returns true without touching the list and
            // only B's result is shown.
            int loadVersion = ++bookmarkLoadVersion;
            // The type is captured now so that the request and the IsMeeting, IsFacilitator and
            // IsPersonal flags set below all use the type selected when the load began, even if
            // the selection changes during the await.
            Model.Data.BookmarkListType listType = BookmarkListTypeSelected;
            Exception ex = null;
            try
            {
                // Cleared before the request so the panel shows an empty list while loading.
                BookmarkList.Clear();
                OriginalBookmarkOrderList.Clear();
                AsyncResult<IEnumerable<MelviNor.Client.RestApiClient.MetaData.BookmarkMeta>> ret = null;
                // The room endpoint is used only off the library document screen, with a room ID
                // and a SingleMeeting room type; otherwise the meeting endpoint is called with the
                // meeting ID. The list type is sent as its lowercase enum name, for example
                // Personal becomes personal.
                if (BookmarkScreenDisplayed != BookmarkScreenDisplayed.LibraryDocumentViewScreen && BookmarkController.RoomID != null
                    && BookmarkController.RoomType.Equals(Model.Data.MeetingRoomType.SingleMeeting))
                {
                    ret = await APIService.GetBookmarkListRoom(BookmarkController.RoomID.ToString(), listType.ToString().ToLower());
                }
                else
                    ret = await APIService.GetBookmarkListMeeting(BookmarkController.MeetingId.ToString(), listType.ToString().ToLower());

                if (loadVersion != bookmarkLoadVersion)
                {
                    return true;
                }
                // Cleared again after the await so the filled list holds only this response,
                // whatever changed the collection in the meantime.
                BookmarkList.Clear();
                OriginalBookmarkOrderList.Clear();

                // A null result, a reported error or an empty result all leave the list empty
                // without an error dialog; only an exception shows Bookmark_Err_Get.
                if (ret != null && !ret.HasError && ret.Result.Count() > 0)
                {
                    foreach (MelviNor.Client.RestApiClient.MetaData.BookmarkMeta meta in ret.Result)
                    {
                        Model.Data.BookmarkBase model = Model.Data.BookmarkBase.FromMeta(meta);
                        model.IsMeeting = listType == Model.Data.BookmarkListType.Meeting;
                        model.IsFacilitator = listType == Model.Data.BookmarkListType.Facilitator;
                        model.IsPersonal = listType == Model.Data.BookmarkListType.Personal;
                        BookmarkList.Add(new BookmarkListItemViewModel(model));
                        // IDs are recorded in server order, which is the baseline later sent as
                        // the original order when a reorder is saved.
                        OriginalBookmarkOrderList.Add(model.BookmarkId.ToString());
                    }
                }
                
            }
            catch (Exception e)
            {
                ex = e;
            }

            // Runs on both success and failure, so commands whose CanExecute depends on the item
            // count, such as sorting, are queried again.
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
                
            // The exception is kept and the dialog is shown after the catch block, once the
            // command state has been refreshed.
            if(ex != null)
            {
                await DisplayErrorMessage(Resources.Strings.Bookmark_Err_Get);
                return false;
            }

            return true;
        }


        private async Task<bool> DeleteBookmarkItem(Guid bookmarkId)
        {
            try
            {
                AsyncResult<bool> ret;

                // Unlike loading, the room endpoint is chosen whenever a room ID exists, whatever
                // the screen or room type.
                if (BookmarkController.RoomID != null)
                {
                    ret = await APIService.DeleteBookmarkRoom(BookmarkController.RoomID.ToString(), bookmarkId.ToString());
                }
                else
                {
                    ret = await APIService.DeleteBookmarkMeeting(BookmarkController.MeetingId.ToString(), bookmarkId.ToString());
                }
                    

                // A reported error or a false result shows Bookmark_Err_Delete and returns false,
                // leaving the list unchanged.
                if (ret != null && ret.HasError)
                {
                    await DisplayErrorMessage(Resources.Strings.Bookmark_Err_Delete);
                    return false;
                }

                if (!ret.Result)
                {
                    await DisplayErrorMessage(Resources.Strings.Bookmark_Err_Delete);
                    return false;
                }

                // The local item is matched on Identifier; if none matches, nothing is removed and
                // false is returned without a dialog.
                BookmarkListItemViewModel retdelvm = BookmarkList.Where(b => b.BookmarkDetail.Identifier == bookmarkId).FirstOrDefault();
                if (retdelvm == null)
                {
                    return false;
                }
                BookmarkList.Remove(retdelvm);
                // Removing the ID from the load-time order keeps that order in step with the list,
                // so a later reorder sends both orders over the same set of IDs.
                OriginalBookmarkOrderList.Remove(retdelvm.BookmarkDetail.BookmarkId.ToString());
            }
            catch(Exception e)
            {
                // Exceptions are only logged; execution continues to the requery and the method
                // returns true.
                App.logger.ErrorFormat("Failed to Delete Bookmark. \r\n\t\t\t{0} \r\n\t\t\t{1}", e.Message, e.StackTrace);
            }

            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));

            return true;
        }

        private async Task<bool> ChangeOrderBookmarkListItem()
        {
            try
            {
                AsyncResult<MelviNor.Client.RestApiClient.MetaData.BookmarkGuidListMeta> ret;
                MelviNor.Client.RestApiClient.MetaData.BookmarkGuidListMeta original = new MelviNor.Client.RestApiClient.MetaData.BookmarkGuidListMeta();
                // The original order is the ID list recorded at load, minus any deletions. The
                // updated order is the collection's current order after dragging. The server
                // receives both along with the lowercase list type.
                original.BookmarkIds = OriginalBookmarkOrderList;
                MelviNor.Client.RestApiClient.MetaData.BookmarkGuidListMeta updated = new MelviNor.Client.RestApiClient.MetaData.BookmarkGuidListMeta();
                IEnumerable<string> bookmarkIdList = BookmarkList.Select(b => b.BookmarkDetail.BookmarkId.ToString());
                updated.BookmarkIds = bookmarkIdList.ToList<string>();

                if (BookmarkController.RoomID != null)
                {
                    ret = await APIService.ChangeBookmarkOrderListRoom(original, updated, BookmarkController.RoomID.ToString(), BookmarkListTypeSelected.ToString().ToLower());
                }
                else
                {
                    ret = await APIService.ChangeBookmarkOrderListMeeting(original, updated, BookmarkController.MeetingId.ToString(), BookmarkListTypeSelected.ToString().ToLower());
                }
                    

                // Only a reported error returns false. A null result, or a thrown exception after
                // it is logged, returns true, so the caller leaves sorting mode and reloads.
                if (ret != null && ret.HasError)
                {
                    await DisplayErrorMessage(Resources.Strings.Bookmark_Err_Sort);
                    return false;
                }
            }
            catch(Exception e)
            {
                App.logger.ErrorFormat("Failed to Change Order for Bookmark list. \r\n\t\t\t{0} \r\n\t\t\t{1}", e.Message, e.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// Executes the matching list-type command, so choosing a type from code behaves like
        /// pressing the button: the type is set and the list is reloaded. A value outside the three
        /// cases does nothing.
        /// </summary>
        public void SelectBookmarkListType(Model.Data.BookmarkListType bookmarkListType)
        {
            switch (bookmarkListType)
            {
                case Model.Data.BookmarkListType.Personal:
                    PersonalBookmarkCommand.Execute(null);
                    break;
                case Model.Data.BookmarkListType.Facilitator:
                    FacilitatorBookmarkCommand.Execute(null);
                    break;
                case Model.Data.BookmarkListType.Meeting:
                    MeetingBookmarkCommand.Execute(null);
                    break;
            }
        }


        #endregion << Private Methods >>


        private void DebugLogger(string msg)
        {
        }
    }
}
