/*
 * Local recording contract: start or stop recording through asynchronous requests, watch status
 * notifications and a reconnect-stopped event, read the audio and video record settings, upload
 * recorded files and show recording messages. IsUserLocalRecording and ControlToRecord are
 * settable state shared with callers.
 */
using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface ILocalRecordController
    {
        event EventHandler<LocalRecordStatusNotificationEventArgs> LocalRecordStatusNotificationReceived;
        event EventHandler LocalRecordingReconnectedStopped;

        LocalRecordSetting LocalRecordSetting { get; }
        LocalRecordStatus LocalRecordStatus { get; }
        LocalRecordSetting LocalVideoRecordSetting { get; }
        bool IsLocalRecording { get; }
        bool IsUserLocalRecording { get; set; }

        Task<StartLocalRecordResponseEventArgs> StartLocalRecordRequestAsync(bool isMeetingFile, StartLocalRecordingArgs args);
        Task<StopLocalRecordResponseEventArgs> StopLocalRecordRequestAsync();
        /// <summary>
        /// Uploads the given paths; callback, confidential flag and sharing default to null, false
        /// and true.
        /// </summary>
        void UploadLocalRecordFile(List<string> filePath, Action<FileBase> callback = null, bool isConfidential = false, bool shareEnabled = true);
        /// <summary>
        /// All three arguments are optional and default to not disconnected and null messages.
        /// </summary>
        void ShowLocalRecordMessageNotification(
            bool isDisconnected = false,
            string errorMessage = null,
            string notifyMessage = null);
        bool IsLeavingMeeting { get; }
        ControlToRecord ControlToRecord { get; set; }
    }
}
