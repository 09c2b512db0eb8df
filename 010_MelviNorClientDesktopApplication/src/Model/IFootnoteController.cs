using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Footnote rights, and in a meeting the requests and notifications that open and close a
    /// footnote for everyone.
    /// </summary>
    public interface IFootnoteController
    {
        bool CanViewFootnote { get; }
        bool CanEditFootnote { get; }
        bool CanRequestSyncFootnote { get; }
        bool IsInMeeting { get; }

        Task<RequestOpenFootnoteResponseEventArgs> RequestOpenFootnoteAsync(Guid footnoteId);
        Task<RequestCloseFootnoteResponseEventArgs> RequestCloseFootnoteAsync();

        event EventHandler<OpenFootnoteNotificationEventArgs> OpenFootnoteNotificationReceived;
        event EventHandler<CloseFootnoteNotificationEventArgs> CloseFootnoteNotificationReceived;
    }
}
