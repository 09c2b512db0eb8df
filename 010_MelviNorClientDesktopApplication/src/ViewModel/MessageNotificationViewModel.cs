using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The message notices sent by the server's administrators, newest first, a page at a time;
    /// the one chosen is shown and counts as read.
    /// </summary>
    internal class MessageNotificationViewModel : SubViewModel
    {
        private const int PageSize = 20;

        private readonly IAPIService apiService;
        private MessageNotificationItemViewModel selectedMessage;
        private MessageNotificationBodyContentViewModel bodyContent;
        private int loadedPages;
        private int totalCount;
        private int unreadCount;
        private bool isLoading;
        private RelayCommand loadMoreCommand;

        public MessageNotificationViewModel(IAPIService apiService)
        {
            this.apiService = apiService;
            Title = Strings.MessageNotification_Label;
            Messages = new ObservableCollection<MessageNotificationItemViewModel>();
        }

        public ObservableCollection<MessageNotificationItemViewModel> Messages { get; private set; }

        public MessageNotificationItemViewModel SelectedMessage
        {
            get { return selectedMessage; }
            set
            {
                // Picking the same item again does nothing, so a message is never counted as read
                // twice.
                if (!SetProperty(ref selectedMessage, value))
                {
                    return;
                }

                // Every new selection gets a fresh body view model; clearing the selection also
                // clears the body.
                BodyContent = value == null ? null : new MessageNotificationBodyContentViewModel(apiService, value.MessageId);
                if (value != null && !value.IsRead)
                {
                    value.IsRead = true;
                    // Kept at zero or above, because the count may have been 0 after an error
                    // while unread items were still listed.
                    UnreadCount = System.Math.Max(0, UnreadCount - 1);
                }
            }
        }

        public MessageNotificationBodyContentViewModel BodyContent
        {
            get { return bodyContent; }
            private set { SetProperty(ref bodyContent, value); }
        }

        public int UnreadCount
        {
            get { return unreadCount; }
            private set { SetProperty(ref unreadCount, value); }
        }

        /// <summary>
        /// Nothing to show once loaded: the "no message" text is shown instead.
        /// </summary>
        public bool HasNoMessage
        {
            get { return !isLoading && Messages.Count == 0; }
        }

        public string NoMessageText
        {
            get { return Strings.MessageNotification_NoMessageAvailable; }
        }

        public bool CanLoadMore
        {
            // True while fewer items are listed than the server reported. With totalCount 0 after
            // a count error it is false, unless a loaded page raised it.
            get { return Messages.Count < totalCount; }
        }

        public ICommand LoadMoreCommand
        {
            get { return loadMoreCommand ?? (loadMoreCommand = new RelayCommand(async p => await LoadPage(loadedPages + 1), p => CanLoadMore && !isLoading)); }
        }

        /// <summary>
        /// Loads the first page again, with the counts.
        /// </summary>
        public async Task Refresh()
        {
            // The selection and its body are cleared before the list is emptied, so no body
            // outlives its row.
            SelectedMessage = null;
            Messages.Clear();
            loadedPages = 0;

            var count = await apiService.GetMessageNotificationCount();
            // A failed count is taken as 0 rather than stopping the refresh; the first page is
            // still requested.
            totalCount = count.HasError ? 0 : count.Result;
            var unread = await apiService.GetUnreadMessageNotificationCount();
            UnreadCount = unread.HasError ? 0 : unread.Result;

            await LoadPage(1);
        }

        private async Task LoadPage(int pageNo)
        {
            // HasNoMessage stays false while loading, so the "no message" text does not flash
            // before the first page arrives.
            isLoading = true;
            try
            {
                var result = await apiService.GetMessagesNotificationList(pageNo, PageSize);
                if (result.HasError)
                {
                    App.logger.ErrorFormat("MessageNotificationVM: page {0} could not be loaded: {1}", pageNo, result.Exception);
                    return;
                }

                // Only the items of this page are sorted. Order across pages comes from the
                // server, so an older page is appended below a newer one.
                foreach (var meta in result.Result.OrderByDescending(m => m.MessageNotificationStartDate))
                {
                    Messages.Add(new MessageNotificationItemViewModel(meta));
                }

                // Advanced only on success, so a failed page is asked for again, with the same
                // number, by the next LoadMore.
                loadedPages = pageNo;
                // Keeps CanLoadMore consistent when the server's count lags behind what it
                // returned. For example, a count of 15 against 20 loaded items makes totalCount
                // 20.
                if (totalCount < Messages.Count)
                {
                    totalCount = Messages.Count;
                }
            }
            finally
            {
                isLoading = false;
                // Raised in finally so both flags are updated after a failed page as well.
                OnPropertyChanged(nameof(HasNoMessage));
                OnPropertyChanged(nameof(CanLoadMore));
            }
        }
    }
}
