/*
 * Sync contract: request a full sync asynchronously, trigger a sync from a button, and receive
 * sync notifications.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface ISyncAllEventListener
    {
        event EventHandler SyncAllNotificationReceived;
        event EventHandler SyncNotification;
        Task<RequestSyncAllResponseEventArgs> RequestSyncAll();
        void SyncButton();
    }
}
