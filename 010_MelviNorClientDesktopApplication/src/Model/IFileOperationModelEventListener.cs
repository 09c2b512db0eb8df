using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// How a file view follows the meeting: independent or synced navigation, page buttons, and
    /// showing or hiding the shared note for everyone.
    /// </summary>
    public interface IFileOperationModelEventListener
    {
        event EventHandler OnIsIndependentModeChanged;

        bool IsIndependentMode { get; }
        bool CanNavigate { get; }
        bool IsPannedSyncMode { get; }
        bool ShowPageNavigateButtons { get; set; }

        Task<RequestShowShareNoteResponseEventArgs> RequestShowShareNoteAsync();
        Task<RequestHideShareNoteResponseEventArgs> RequestHideShareNoteAsync();

        event EventHandler<ShowShareNoteNotificationEventArgs> ShowShareNoteNotificationReceived;
        event EventHandler<HideShareNoteNotificationEventArgs> HideShareNoteNotificationReceived;
    }
}
