using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;
using MeetingMode = MelviNor.Client.MeetingController.Data.MeetingMode;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The meeting mode (normal or seminar), the request to change it and its notification.
    /// </summary>
    internal interface IChangeMeetingModeEventListener
    {
        MeetingMode MeetingMode { get; }
        Task<RequestChangeMeetingModeResponseEventArgs> RequestChangeMeetingModeAsync(MeetingMode meetingMode);
        event EventHandler<ChangeMeetingModeNotificationEventArgs> ChangeMeetingModeNotificationReceived;
    }
}
