using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Every permission is fixed to false. Requests return null and events never fire.
    /// </summary>
    class DisableFootnoteController : IFootnoteController
    {
        public bool CanViewFootnote => false;

        public bool CanEditFootnote => false;

        public bool CanSyncFootnote => false;

        public bool CanRequestSyncFootnote => false;

        public bool IsInMeeting => false;

        public Task<RequestOpenFootnoteResponseEventArgs> RequestOpenFootnoteAsync(Guid footnoteId)
        { return default; }

        public Task<RequestCloseFootnoteResponseEventArgs> RequestCloseFootnoteAsync()
        { return default; }

        public event EventHandler<OpenFootnoteNotificationEventArgs> OpenFootnoteNotificationReceived { add { } remove { } }
        public event EventHandler<CloseFootnoteNotificationEventArgs> CloseFootnoteNotificationReceived { add { } remove { } }
    }
}
