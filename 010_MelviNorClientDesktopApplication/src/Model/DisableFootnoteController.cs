/*
 * Implements IFootnoteController with constant members and no stored state. IsInMeeting also reads
 * false, and the footnote id passed to RequestOpenFootnoteAsync is ignored.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Every permission is fixed to false. Requests give a null response and events never fire.
    /// </summary>
    class DisableFootnoteController : IFootnoteController
    {
        public bool CanViewFootnote => false;

        public bool CanEditFootnote => false;

        public bool CanSyncFootnote => false;

        public bool CanRequestSyncFootnote => false;

        public bool IsInMeeting => false;

        /// <summary>
        /// The task is already completed, so awaiting it continues at once, and callers must handle
        /// the null result.
        /// </summary>
        public Task<RequestOpenFootnoteResponseEventArgs> RequestOpenFootnoteAsync(Guid footnoteId)
        { return Task.FromResult<RequestOpenFootnoteResponseEventArgs>(null); }

        public Task<RequestCloseFootnoteResponseEventArgs> RequestCloseFootnoteAsync()
        { return Task.FromResult<RequestCloseFootnoteResponseEventArgs>(null); }

        /// <summary>
        /// Handlers passed to += are dropped at once, so subscribing keeps no reference.
        /// </summary>
        public event EventHandler<OpenFootnoteNotificationEventArgs> OpenFootnoteNotificationReceived { add { } remove { } }
        public event EventHandler<CloseFootnoteNotificationEventArgs> CloseFootnoteNotificationReceived { add { } remove { } }
    }
}
