using System;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// A row of the message notices: its title and date, marked new until it is read.
    /// </summary>
    internal class MessageNotificationItemViewModel : ModelBase
    {
        private bool isRead;

        public MessageNotificationItemViewModel(MessageNotificationMeta meta)
        {
            MessageId = meta.MessageBodyNotificationID;
            Title = meta.MessageNotificationTitle;
            // Shown in local time. ToLocalTime treats a value of unspecified kind as UTC and
            // leaves one already local as it is.
            StartDate = meta.MessageNotificationStartDate.ToLocalTime();
            isRead = meta.MessageNotificationIsRead;
        }

        public string MessageId { get; private set; }

        public string Title { get; private set; }

        public DateTime StartDate { get; private set; }

        public bool IsRead
        {
            get { return isRead; }
            set
            {
                // IsNew is derived from isRead, so its change is raised only when IsRead really
                // changed.
                if (SetProperty(ref isRead, value))
                {
                    OnPropertyChanged(nameof(IsNew));
                }
            }
        }

        public bool IsNew
        {
            get { return !isRead; }
        }
    }
}
