using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The body of a message notice, an HTML page fetched from the server the first time it is
    /// shown (MessageNotificationBodyViewer shows it).
    /// </summary>
    internal class MessageNotificationBodyContentViewModel : ModelBase
    {
        private readonly IAPIService apiService;
        private Task loading;

        public MessageNotificationBodyContentViewModel(IAPIService apiService, string messageId)
        {
            this.apiService = apiService;
            MessageId = messageId;
        }

        public string MessageId { get; private set; }

        /// <summary>
        /// The page; null until loaded, and when it could not be.
        /// </summary>
        public byte[] MessageNotifHTMLFileBytes { get; private set; }

        /// <summary>
        /// Fetches the page once; later calls wait for the same fetch.
        /// </summary>
        public Task Load()
        {
            return loading ?? (loading = LoadBody());
        }

        private async Task LoadBody()
        {
            var result = await apiService.GetMessageNotificationFileBytes(MessageId);
            if (result.HasError)
            {
                App.logger.ErrorFormat("MessageNotificationBodyContentVM: the page of message {0} could not be loaded: {1}", MessageId, result.Exception);
                await DialogManager.ShowMessageAsync(Strings.MessageNotification_ErrMsg_FailedToLoadHTMLFile_MsgList);
                return;
            }

            MessageNotifHTMLFileBytes = result.Result;
            OnPropertyChanged(nameof(MessageNotifHTMLFileBytes));
        }
    }
}
