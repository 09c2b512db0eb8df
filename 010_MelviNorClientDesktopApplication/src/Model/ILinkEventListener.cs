/*
 * Link action contract: send action content and await a response, and receive
 * ActionNotificationReceived notifications.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface ILinkEventListener
    {
        event EventHandler<ActionNotificationEventArgs> ActionNotificationReceived;
        Task<RequestActionResponseEventArgs> RequestActionAsync(string actionContent);
    }
}
