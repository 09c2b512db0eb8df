using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Permissions are settable, but it always reports being outside a meeting and both requests
    /// return a completed task with a null response.
    /// </summary>
    class EnableFootnoteController : IFootnoteController
    {
        public bool CanViewFootnote { get; set; }

        public bool CanEditFootnote { get; set; }

        public bool CanSyncFootnote { get; set; }

        public bool CanRequestSyncFootnote { get; set; }

        public bool IsInMeeting => false;

        public Task<RequestOpenFootnoteResponseEventArgs> RequestOpenFootnoteAsync(Guid footnoteId)
        { return Task.FromResult<RequestOpenFootnoteResponseEventArgs>(null); }

        public Task<RequestCloseFootnoteResponseEventArgs> RequestCloseFootnoteAsync()
        { return Task.FromResult<RequestCloseFootnoteResponseEventArgs>(null); }

        /// <summary>
        /// Subscriptions are discarded, so these notifications never fire.
        /// </summary>
        public event EventHandler<OpenFootnoteNotificationEventArgs> OpenFootnoteNotificationReceived { add { } remove { } }
        public event EventHandler<CloseFootnoteNotificationEventArgs> CloseFootnoteNotificationReceived { add { } remove { } }
    }
}
