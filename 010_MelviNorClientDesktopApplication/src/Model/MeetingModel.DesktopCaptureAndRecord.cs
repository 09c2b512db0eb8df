/*
 * Handles desktop captures between participants, footnote sync, guest auto-join, actions, server
 * text messages, the conferencing switch and local recording for this meeting. When another
 * participant asks for this desktop, the request is checked and confirmed in a dialog. The app's
 * windows are then minimized, the desktops are captured and uploaded with the requester's access
 * token, and a result goes back through MCClient. The shared RemoteDesktopCaptureRequester record
 * and the IsCurrentlyRemotelyDesktopCapture flag tie those steps together and are cleared by the
 * reply that is sent. Incoming notifications become model events, several of them raised on the
 * WPF dispatcher, and local recording keeps the server's settings, status and an access token for
 * uploading recorded files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Security.AccessControl;
using log4net;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelviNor.Client.Utilities;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.SharpCardReader;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.UIFramework.View.Controls.Notifications;



using MelviNor.Client.Desktop.Application.View.Controls;


namespace MelviNor.Client.Desktop.Application.Model
{
    internal partial class MeetingModel
    {
        #region Remote Desktop Capture
        /// <summary>
        /// Raised with the server's answer to this client's own capture request; the two events
        /// below report the capture itself.
        /// </summary>
        public event EventHandler<ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult> RemoteDesktopCaptureNotificationMessage;
        public event EventHandler<DesktopCaptureResultNotificationEventArgs> RemoteDesktopCaptureResultNotificationMessage;
        public event EventHandler<Guid> RemoteDesktopCaptureResultSuccess;

        /// <summary>
        /// Wraps the single path in a list, raises DesktopShareScreenShotNotification before the
        /// upload starts, and uploads through the meeting's normal file upload.
        /// </summary>
        public void UploadDesktopImage(string path)
        {
            List<string> paths = new List<string>();
            EventHandlerHelper.RaiseEvent(DesktopShareScreenShotNotification, this);
            paths.Add(path);
            RequestUploadFiles(paths, false);
        }

        /// <summary>
        /// Uploads with the given access token instead of the usual one. StartDesktopCaptureRequest
        /// passes a callback and counts each call of it as one finished file.
        /// </summary>
        public void UploadDesktopImage(List<string> path, Guid accessToken, Action<FileBase> callback = null)
        {
            EventHandlerHelper.RaiseEvent(DesktopShareScreenShotNotification, this);
            RequestUploadFilesSpecialTokens(path, callback, accessToken);
        }

        /// <summary>
        /// Handles a remote participant's request to capture this desktop. The checks run in order:
        /// an unknown sender gets no reply at all, a disabled setting replies NoRights, and a
        /// capture already in progress replies OtherUploading. Only then is the user asked.
        /// </summary>
        private async void mc_DesktopCaptureNotificationReceived(object sender, DesktopCaptureNotificationEventArgs e)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == e.SenderParticipantId);
            if (participant == null)
            {
                return;
            }

            if (!repository.ConfigModel.EnableDesktopCaptureAtRemoteSide)
            {
                await MCClient.DesktopCaptureResultAsync(participant.ParticipantId, Guid.Empty, ProtoBuf.Message.DesktopCaptureNotificationResult.NoRights);
                return;
            }
            // The token is stored only after the rights check; StartDesktopCaptureRequest later
            // uploads the captured files with it.
            participant.AccessToken = e.AccessToken;
            if (IsCurrentlyRemotelyDesktopCapture)
            {
                await MCClient.DesktopCaptureResultAsync(participant.ParticipantId, Guid.Empty, ProtoBuf.Message.DesktopCaptureNotificationResult.OtherUploading);
                return;
            }

            RaiseDesktopCaptureRequestNotification(participant);
        }

        private void RaiseDesktopCaptureRequestNotification(ParticipantBase participant)
        {
            // Set before the dialog opens, so a second request that arrives while the user decides
            // is answered OtherUploading by the handler above.
            IsCurrentlyRemotelyDesktopCapture = true;

            // The dialog is queued on the dispatcher for the UI thread, so this method returns at
            // once, before the user answers.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
             new Action(async () =>
             {
                 var result = await DialogManager.ShowMessageAsync<MessageDialogResult>(new DesktopCaptureRequestDialog(System.Windows.Application.Current.MainWindow as MelviNor.Client.UIFramework.View.Controls.TOWindow, participant.User.DisplayName));
                 // Affirmative starts the capture, and the busy flag stays set until a result
                 // reply clears it; Negative replies Canceled and clears the flag here.
                 if (result == MessageDialogResult.Affirmative)
                 {
                     StartDesktopCaptureRequest(participant);
                 }
                 else if (result == MessageDialogResult.Negative)
                 {
                     await MCClient.DesktopCaptureResultAsync(participant.ParticipantId, Guid.Empty, ProtoBuf.Message.DesktopCaptureNotificationResult.Canceled);
                     IsCurrentlyRemotelyDesktopCapture = false;
                 }
             }));
        }

        /// <summary>
        /// Handles the result of a capture this client asked for. The target's button is enabled
        /// again whatever the outcome. A failure is passed on with its full event args, a success
        /// only with the uploaded file's Guid.
        /// </summary>
        private void mc_DesktopCaptureResultNotificationReceived(object sender, DesktopCaptureResultNotificationEventArgs e)
        {
            EnableDesktopCaptureForRequestedParticipant(e.TargetParticipantId);

            if (e.OperationResult != ProtoBuf.Message.DesktopCaptureNotificationResult.Success)
            {
                EventHandlerHelper.RaiseEvent(RemoteDesktopCaptureResultNotificationMessage, this, e);
            }
            else
            {
                EventHandlerHelper.RaiseEvent(RemoteDesktopCaptureResultSuccess, this, e.FileGuid);
            }

        }

        /// <summary>
        /// Looks the participant up by id; an id that is not in Participants is ignored.
        /// </summary>
        private void EnableDesktopCaptureForRequestedParticipant(Guid participantGuid)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == participantGuid);
            if (participant != null)
            {
                participant.PhotoshootButtonIsEnable = true;
            }
        }

        /// <summary>
        /// Relays the server's answer to this client's own capture request. Every result is raised
        /// exactly once, as all cases fall through to the shared raise below.
        /// </summary>
        public void RequestDekstopCaptureResponseNotification(ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult.Success:
                    break;
                case ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult.Unknown:
                    break;
                case ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult.NoRights:
                    break;
            }
            EventHandlerHelper.RaiseEvent(RemoteDesktopCaptureNotificationMessage, this, result);
        }

        /// <summary>
        /// Asks one of the participant's machines for a capture of its desktop. The server's answer
        /// is shown; a refused request gives the button back. The capture itself comes as a
        /// DesktopCaptureResultNotification.
        /// </summary>
        public void RequestDesktopCapture(ParticipantBase participant, Guid clientId)
        {
            participant.PhotoshootButtonIsEnable = false;
            MCClient.RequestDesktopCapture(participant.ParticipantId, clientId, r =>
            {
                if (r.OperationResult != ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult.Success)
                {
                    EnableDesktopCaptureForRequestedParticipant(participant.ParticipantId);
                }
                RequestDekstopCaptureResponseNotification(r.OperationResult);
            });
        }

        /// <summary>
        /// Raises the same failure event that a server result would, with empty participant and
        /// file Guids and DesktopCaptureFailed, without calling MCClient.
        /// </summary>
        public void ShowRemoteDesktopCaptureFailedMessage()
        {
            EventHandlerHelper.RaiseEvent(RemoteDesktopCaptureResultNotificationMessage, this, new DesktopCaptureResultNotificationEventArgs(Guid.Empty, Guid.Empty, ProtoBuf.Message.DesktopCaptureNotificationResult.DesktopCaptureFailed));
        }

        /// <summary>
        /// Runs after the user accepts a capture request. The app's windows are minimized with
        /// their states saved, the screen capture runs with this user's display name, and each
        /// captured file is uploaded. The upload callbacks count finished files in the closure
        /// variables desktopCount, uploadedCount and failedUploadCount, which this method shares
        /// with them. The null check in the reply methods lets at most one reply go out.
        /// </summary>
        public async void StartDesktopCaptureRequest(ParticipantBase requestorParticipant)
        {
            // Keeps the application's windows so ShowTODWindows can minimize them now and restore
            // the same ones later.
            TODWindows = System.Windows.Application.Current.Windows.OfType<Window>();
            await ShowTODWindows(false);
            Exception exception = null;
            // Blocks the current thread for half a second between minimizing the windows and
            // starting the capture.
            System.Threading.Thread.Sleep(500);
            // desktopCount stays 1 if the capture throws before its callback runs, and the failure
            // reply then receives that value.
            int desktopCount = 1, uploadedCount = 0, failedUploadCount = 0;
            try
            {
                // RemoteDesktopCapture hands the captured file paths to this callback. A null list
                // and an empty list both end in a failure reply that keeps DesktopCaptureFailed,
                // because the failed count passed is 0.
                repository.ScreenCaptureModel.RemoteDesktopCapture(async (paths) =>
                {
                    // A null list counts no desktops; the null check below answers it.
                    desktopCount = paths?.Count ?? 0;
                    // A fresh requester record replaces any earlier one for each capture; the
                    // reply methods read it and then clear it.
                    RemoteDesktopCaptureRequester = new RemoteDesktopCaptureRequester();
                    RemoteDesktopCaptureRequester.RequesterParticipant = requestorParticipant;
                    // The requester record is created pessimistically as DesktopCaptureFailed.
                    // Only a successful upload below changes it to Success.
                    RemoteDesktopCaptureRequester.DesktopCaptureResult = ProtoBuf.Message.DesktopCaptureNotificationResult.DesktopCaptureFailed;
                    if (paths == null)
                    {
                        RaiseDesktopCaptureResultFailedNotification(0, 0);
                        await ShowTODWindows(true);
                        return;
                    }
                    if (paths.Count == 0) // Capturing Canceled by participant
                    {
                        RaiseDesktopCaptureResultFailedNotification(0, 0);
                        await ShowTODWindows(true);
                        return;
                    }
                    // The callback runs once per finished file. For example, with 3 desktops the
                    // failure reply waits until failed plus uploaded reaches 3, such as 2 failed
                    // and 1 uploaded, and is never sent while a file is still pending.
                    UploadDesktopImage(paths, requestorParticipant.AccessToken, (async (fileBase) =>
                     {
                         Exception uploadDesktopCaptureException = null;
                         try
                         {
                             // Restores the windows on the first finished file; later calls find
                             // TODWindows emptied and change nothing.
                             await ShowTODWindows(true);
                             // An empty FileGuid or an ErrorFile counts as one failed upload, and
                             // the three failure branches act the same way.
                             if (fileBase.FileGuid == Guid.Empty && paths.Count <= 1)
                             {
                                 failedUploadCount++;
                                 if (failedUploadCount + uploadedCount >= desktopCount) // escape multiple failed result
                                 {
                                     RaiseDesktopCaptureResultFailedNotification(failedUploadCount, desktopCount);
                                 }
                                 return;
                             }
                             else if (fileBase.FileGuid == Guid.Empty)
                             {
                                 failedUploadCount++;
                                 if (failedUploadCount + uploadedCount >= desktopCount) // escape multiple failed result
                                 {
                                     RaiseDesktopCaptureResultFailedNotification(failedUploadCount, desktopCount);
                                 }
                                 return;
                             }
                             else if (fileBase is ErrorFile)
                             {
                                 failedUploadCount++;
                                 if (failedUploadCount + uploadedCount >= desktopCount) // escape multiple failed result
                                 {
                                     RaiseDesktopCaptureResultFailedNotification(failedUploadCount, desktopCount);
                                 }
                                 return;
                             }

                             // One successful upload marks the whole result Success. A failure
                             // reply sent later still turns it into UploadFailed if any upload
                             // failed.
                             RemoteDesktopCaptureRequester.DesktopCaptureResult = ProtoBuf.Message.DesktopCaptureNotificationResult.Success;
                             uploadedCount++;
                             // Only the first file whose name contains one of the two remote
                             // desktop file names becomes the main image; files after it only
                             // raise uploadedCount.
                             if (RemoteDesktopCaptureRequester.MainDesktopCapturedGuid == Guid.Empty)
                             {
                                 if (fileBase.FileName.Contains(remoteDesktopFileName) || fileBase.FileName.Contains(remoteDesktopFileName1))
                                 {
                                     RemoteDesktopCaptureRequester.MainDesktopCapturedGuid = fileBase.FileGuid; //as its main desktop image & names are synced
                                     // The file list may have come first: whichever of the two comes last answers, once.
                                     System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                     {
                                         // Runs on the UI thread through the dispatcher. The
                                         // requester null check skips it once a reply has already
                                         // gone.
                                         if (RemoteDesktopCaptureRequester != null && Files.Any(f => f.FileGuid == fileBase.FileGuid))
                                         {
                                             RaiseDesktopCaptureResultSuccessNotification();
                                         }
                                     }));
                                 }
                                 else if (failedUploadCount + uploadedCount >= desktopCount) // the main image failed
                                 {
                                     // Reached when the file that completes the count is not a
                                     // main image and none was found before; the reply then
                                     // carries an empty main Guid.
                                     RaiseDesktopCaptureResultFailedNotification(failedUploadCount, desktopCount);
                                 }
                             }
                         }
                         catch (Exception ex)
                         {
                             uploadDesktopCaptureException = ex;
                             App.logger.ErrorFormat(ex.StackTrace);
                         }

                         // Exceptions from the file checks or the dispatcher call are logged and
                         // answered with a failure reply. Passing 0 as the failed count leaves
                         // DesktopCaptureResult as it already is.
                         if (uploadDesktopCaptureException != null)
                         {
                             RaiseDesktopCaptureResultFailedNotification(0, desktopCount);
                         }
                     }));
                }, SelfParticipant.User.DisplayName);

            }
            catch (Exception ex)
            {
                exception = ex;
                App.logger.ErrorFormat(ex.StackTrace);
                // The capture threw before its callback made the requester record, so it is made
                // here for the failure reply, which clears it once sent.
                RemoteDesktopCaptureRequester = new RemoteDesktopCaptureRequester();
                RemoteDesktopCaptureRequester.RequesterParticipant = requestorParticipant;
                RemoteDesktopCaptureRequester.DesktopCaptureResult = ProtoBuf.Message.DesktopCaptureNotificationResult.DesktopCaptureFailed;
                //send failed notification
            }
            // After an exception the failure reply goes out with whatever desktopCount holds, and
            // the minimized windows are restored.
            if (exception != null)
            {
                RaiseDesktopCaptureResultFailedNotification(0, desktopCount);
                await ShowTODWindows(true);
            }
            else
            {
                // Reads the shared counters as they stand when RemoteDesktopCapture returns.
                // Uploads still running finish through the callbacks, and the null check in
                // RaiseDesktopCaptureResultFailedNotification stops a second reply.
                if (failedUploadCount > 1)
                {
                    RaiseDesktopCaptureResultFailedNotification(failedUploadCount, desktopCount);
                }
            }
            //else will be handled by file upload callback
        }

        /// <summary>
        /// Sends the success reply once the main image is in Files. The flag is cleared first,
        /// whether or not a match is found. The double-negative condition matches the file whose
        /// Guid equals MainDesktopCapturedGuid. With no match, nothing is sent and the requester
        /// record is kept for a later call.
        /// </summary>
        public async void RaiseDesktopCaptureResultSuccessNotification()
        {
            IsCurrentlyRemotelyDesktopCapture = false;
            foreach (var item in Files)
            {
                if (RemoteDesktopCaptureRequester != null && !(RemoteDesktopCaptureRequester.MainDesktopCapturedGuid != item.FileGuid))
                {
                    await MCClient.DesktopCaptureResultAsync(RemoteDesktopCaptureRequester.RequesterParticipant.ParticipantId, RemoteDesktopCaptureRequester.MainDesktopCapturedGuid, RemoteDesktopCaptureRequester.DesktopCaptureResult);
                    // Enables the requester's capture button in this client's own participant list
                    // too, then clears the record so no second reply follows.
                    EnableDesktopCaptureForRequestedParticipant(RemoteDesktopCaptureRequester.RequesterParticipant.ParticipantId);
                    RemoteDesktopCaptureRequester = null;
                    break;
                }
            }


        }

        /// <summary>
        /// Sends the failure reply. Any failed upload upgrades the result to
        /// UploadFailed. When none failed, the result stays as set earlier. A capture that has
        /// already been answered gets no second reply.
        /// </summary>
        public async void RaiseDesktopCaptureResultFailedNotification(int failedUpload, int desktopCount)
        {
            if (RemoteDesktopCaptureRequester == null)
            {
                return;
            }
            IsCurrentlyRemotelyDesktopCapture = false;
            if (failedUpload > 0)
            {
                RemoteDesktopCaptureRequester.DesktopCaptureResult = ProtoBuf.Message.DesktopCaptureNotificationResult.UploadFailed;
            }
            // MainDesktopCapturedGuid is still Guid.Empty unless a main image was uploaded before
            // the failure.
            await MCClient.DesktopCaptureResultAsync(RemoteDesktopCaptureRequester.RequesterParticipant.ParticipantId, RemoteDesktopCaptureRequester.MainDesktopCapturedGuid, RemoteDesktopCaptureRequester.DesktopCaptureResult);
            EnableDesktopCaptureForRequestedParticipant(RemoteDesktopCaptureRequester.RequesterParticipant.ParticipantId);
            RemoteDesktopCaptureRequester = null;
        }

        /// <summary>
        /// Minimizes the windows kept in TODWindows when given false and restores them when given
        /// true, on the UI thread. Awaiting the dispatcher operation waits until that work has run.
        /// The three notification panel window types are never touched.
        /// </summary>
        private async Task ShowTODWindows(bool isShow = true)
        {
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                if (!isShow)
                {
                    foreach (var window in TODWindows)
                    {
                        if (!(window is NotificationPanelWindow) && !(window is NotificationBottomPanelWindow) &&
                            !(window is NotificationTopLeftPanelWindow))
                        {
                            // The state before minimizing is recorded for each window, already
                            // minimized ones included, so restore puts each one back as it was.
                            TODWindowsLastState.Add(window, window.WindowState);
                            if (window.WindowState != WindowState.Minimized)
                                window.WindowState = WindowState.Minimized;
                        }
                    }
                }
                else
                {
                    foreach (var window in TODWindows)
                    {
                        WindowState state;
                        if (TODWindowsLastState.TryGetValue(window, out state))
                        {
                            window.WindowState = state;
                        }
                    }
                    // Clearing both makes further restore calls do nothing until the next capture
                    // collects windows again.
                    TODWindowsLastState.Clear();
                    TODWindows = Enumerable.Empty<Window>();
                }
            }));
        }
        #endregion

        public event EventHandler<OpenFootnoteNotificationEventArgs> OpenFootnoteNotificationReceived;

        public event EventHandler<CloseFootnoteNotificationEventArgs> CloseFootnoteNotificationReceived;

        public bool CanViewFootnote
        {
            // Footnotes can be viewed only when the meeting config allows at least one per file.
            get { return ConfigModel.MaxFootnotePerFilePerMeeting > 0; }
        }

        public bool CanEditFootnote
        {
            // Editing needs facilitator rights and is off in special contents viewer mode.
            get { return Self.IsFacilitator && 
                    !repository.LocalConfig.SpecialContentsViewerMode; }
        }

        public bool CanSyncFootnote
        {
            get
            {
                // True only while the meeting has started, this participant cannot navigate on
                // their own, and they are on the presenter's page; the footnote handlers below
                // depend on it.
                return MeetingStatus == MeetingStatusType.Started && !ParticipantMode.CanNavigate && IsOnSamePageWithPresenter;
            }
        }

        public bool CanRequestSyncFootnote
        {
            // True only when the local SyncMeetingFootnote setting is on and this participant can
            // navigate.
            get { return repository.LocalConfig.SyncMeetingFootnote && ParticipantMode.CanNavigate; }
        }

        public bool IsInMeeting => true;

        public async Task<RequestOpenFootnoteResponseEventArgs> RequestOpenFootnoteAsync(Guid footnoteId)
        {
            return await MCClient.RequestOpenFootnoteAsync(footnoteId);
        }

        public async Task<RequestCloseFootnoteResponseEventArgs> RequestCloseFootnoteAsync()
        {
            return await MCClient.RequestCloseFootnoteAsync();
        }

        /// <summary>
        /// Open notifications are dropped unless CanSyncFootnote holds when they arrive; accepted
        /// ones are raised on the UI thread.
        /// </summary>
        public void mc_OpenFootnoteNotificationReceived(object sender, OpenFootnoteNotificationEventArgs e)
        {
            if (CanSyncFootnote)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
               {
                   EventHandlerHelper.RaiseEvent(OpenFootnoteNotificationReceived, this, e);
               }));
            }
        }

        /// <summary>
        /// Follows the same rule as the open handler: the check runs at arrival, and the event is
        /// raised on the dispatcher.
        /// </summary>
        public void mc_CloseFootnoteNotificationReceived(object sender, CloseFootnoteNotificationEventArgs e)
        {
            if (CanSyncFootnote)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
               {
                   EventHandlerHelper.RaiseEvent(CloseFootnoteNotificationReceived, this, e);
               }));
            }
        }

        public event EventHandler<bool> GuestAutoJoinSettingNotificationReceived;

        private void Mc_GuestAutoJoinSettingNotificationReceived(object sender, GuestAutoJoinSettingNotificationEventArgs e)
        {
            EventHandlerHelper.RaiseEvent(GuestAutoJoinSettingNotificationReceived, this, e.GuestAutoJoin);
        }

        /// <summary>
        /// Forwards to MCClient; the response reaches the caller only through the callback.
        /// </summary>
        public void GuestAutoJoinSettingRequest(bool isGuestAutoJoin, Action<GuestAutoJoinSettingResponseEventArgs> callback)
        {
            MCClient.GuestAutoJoinSettingRequest(isGuestAutoJoin, callback);
        }

        public event EventHandler<ActionNotificationEventArgs> ActionNotificationReceived;

        /// <summary>
        /// Returns MCClient's task directly without awaiting it here.
        /// </summary>
        public Task<RequestActionResponseEventArgs> RequestActionAsync(string actionContent)
        {
            return MCClient.RequestActionAsync(actionContent);
        }

        private void mc_ActionNotificationReceived(object sender, ActionNotificationEventArgs e)
        {
            EventHandlerHelper.RaiseEvent(ActionNotificationReceived, this, e);
        }

        public event EventHandler<string> LanguageSpecificMessageNotification;
        /// <summary>
        /// Picks the text of a server message in the user's language and shows it as an event or a
        /// popup. The language comes from the guest profile for guests and from the user profile
        /// otherwise. new CultureInfo throws on a culture name it does not know.
        /// </summary>
        private void mc_MessageNotificationReceived(object sender, MessageNotificationEventArgs notification)
        {
            CultureInfo userLang;
            string msgToDisplay = string.Empty;
            if (repository.ProfileModel.IsGuest)
            {
                userLang = new CultureInfo(repository.ProfileModel.GuestProfile.Language);
            }
            else
            {
                userLang = new CultureInfo(repository.ProfileModel.UserProfile.Language);
            }

            if (notification.Messages.Count != 0)
            {
                // Matches a message whose Type name, lower-cased, equals the culture's two-letter
                // code, so "en-US" gives "en". With no match, the first message whose Type is not
                // SYSTEM is used; if there is none, or Messages is empty, the text stays empty.
                var result = notification.Messages.FirstOrDefault(m => m.Type.ToString().ToLower() == userLang.TwoLetterISOLanguageName.ToLower());
                if (result != null)
                {
                    msgToDisplay = result.MessageString;
                }
                else
                {
                    var resultNext = notification.Messages.Where(m => m.Type != ProtoBuf.Message.Message.LANGUAGE.SYSTEM);
                    foreach (var msg in resultNext)
                    {
                        msgToDisplay = msg.MessageString;
                        break;
                    }
                }
            }


            // Display types other than Notification and Popup show nothing; both shown kinds go
            // through the dispatcher because they reach the UI.
            switch (notification.Type)
            {
                case ProtoBuf.Message.MessageNotification.DisplayType.Notification:
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       EventHandlerHelper.RaiseEvent(LanguageSpecificMessageNotification, this, msgToDisplay);
                   }));
                    break;

                case ProtoBuf.Message.MessageNotification.DisplayType.Popup:
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                   {
                       await DialogManager.ShowMessageAsync(msgToDisplay);
                   }));
                    break;
            }
        }

        public event EventHandler<bool> MultipleJoinVideoConferenceChangeNotification;
        /// <summary>
        /// Stores the new conferencing switch and raises it before any check. If a conference type
        /// is known and conferencing was turned off, VoiceMeetingProcess is called on the UI thread
        /// with false and an empty Rect.
        /// </summary>
        private void mc_ControlConferencingNotificationReceived(object sender, ControlConferencingNotificationEventArgs e)
        {
            UseConferencingInMultipleJoin = e.EnableConferencing;
            EventHandlerHelper.RaiseEvent(MultipleJoinVideoConferenceChangeNotification, this, e.EnableConferencing);

            if (Conferencetype == ConferenceType.Unknown)
                return;

            if (UseConferencingInMultipleJoin)
                return;


            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                VoiceControlModel.VoiceMeetingProcess(false, default(Rect));
            }));
        }

        #region Local Record
        public event EventHandler<LocalRecordStatusNotificationEventArgs> LocalRecordStatusNotificationReceived;
        public event EventHandler LocalRecordStoppedNotification;
        public event EventHandler<string> LocalRecordErrorNotification;
        public event EventHandler LocalRecordingReconnectedStopped;


        /// <summary>
        /// Takes the recording settings and status from the server, on join and on reconnect. Any
        /// status other than Stopped counts as recording. On reconnect the recording panel is told,
        /// and LocalRecordingReconnected is called if the panel reports the user was recording.
        /// Only a first join registers this model with VoiceControlModel as the record and WebView2
        /// audio controller.
        /// </summary>
        private void InitLocalRecord(
            ProtoBuf.Message.LocalRecordSetting localRecordSetting,
            ProtoBuf.Message.LocalRecordStatus localRecordStatus,
            ProtoBuf.Message.LocalRecordSetting localVideoRecordSetting,
            bool isReconnect = false)
        {
            this.localRecordSetting = localRecordSetting;
            this.localRecordStatus = localRecordStatus;
            this.localVideoRecordSetting = localVideoRecordSetting;
            IsLocalRecording = (localRecordStatus != ProtoBuf.Message.LocalRecordStatus.Stopped);

            App.logger.InfoFormat($"InitLocalRecord, setting: {localRecordSetting}, status: {localRecordStatus}, IsLocalRecording: {IsLocalRecording}, isReconnect: {isReconnect}, IsUserLocalRecording: {IsUserLocalRecording}, videoRecordSetting: {localVideoRecordSetting}");

            if (isReconnect && VoiceControlModel != null && VoiceControlModel.LocalRecordPanelVM != null)
            {
                VoiceControlModel.LocalRecordPanelVM.OnReConnectedToMeeting();
                if (VoiceControlModel.LocalRecordPanelVM.IsUserRecording)
                {
                    LocalRecordingReconnected();
                }
            }

            if (!isReconnect)
            {
                VoiceControlModel.SetLocalRecordController(this, Appointment);
                VoiceControlModel.SetWV2AudioRecordingController(this);
            }
        }
        /// <summary>
        /// These read-only views return what InitLocalRecord stored; LocalRecordStatus also follows
        /// status notifications.
        /// </summary>
        public ProtoBuf.Message.LocalRecordSetting LocalRecordSetting => localRecordSetting;
        public ProtoBuf.Message.LocalRecordStatus LocalRecordStatus => localRecordStatus;
        public ProtoBuf.Message.LocalRecordSetting LocalVideoRecordSetting => localVideoRecordSetting;
        public ControlToRecord ControlToRecord
        {
            get { return controlToRecord; }
            set { SetProperty(ref controlToRecord, value); }
        }

        public bool IsLocalRecording
        {
            get { return isLocalRecording; }
            set { SetProperty(ref isLocalRecording, value); }
        }

        public bool IsUserLocalRecording
        {
            get { return isUserLocalRecording; }
            set { SetProperty(ref isUserLocalRecording, value); }
        }
        /// <summary>
        /// Updates the status and IsLocalRecording before listeners get the event, so handlers read
        /// the new values.
        /// </summary>
        private void Mc_LocalRecordStatusNotificationReceived(object sender, LocalRecordStatusNotificationEventArgs args)
        {
            localRecordStatus = args.LocalRecordStatus;
            IsLocalRecording = (localRecordStatus != ProtoBuf.Message.LocalRecordStatus.Stopped);
            App.logger.InfoFormat($"LocalRecordStatusNotificationReceived LocalRecordStatus: {args.LocalRecordStatus.ToString()}");
            EventHandlerHelper.RaiseEvent(LocalRecordStatusNotificationReceived, this, args);
        }

        /// <summary>
        /// Asks the server first and starts local recording in VoiceControlModel only if the server
        /// agrees. A refused request starts nothing, and the response is returned either way. For a
        /// meeting file the returned access token is kept for UploadLocalRecordFile.
        /// </summary>
        public async Task<StartLocalRecordResponseEventArgs> StartLocalRecordRequestAsync(bool isMeetingFile, Client.VoicemeetingManaged.StartLocalRecordingArgs args)
        {
            var rtn = await MCClient.StartLocalRecordRequestAsync(isMeetingFile);
            if (rtn.IsSuccessful)
            {
                if (isMeetingFile)
                {
                    AccessTokenLocalRecord = rtn.AccessToken;
                }

                VoiceControlModel.StartLocalRecording(args);
            }
            App.logger.InfoFormat("StartLocalRecordRequestAsync, IsSuccessful: {0}, isMeetingFile: {1}", rtn.IsSuccessful, isMeetingFile);
            return rtn;
        }

        /// <summary>
        /// Only asks the server to stop and logs the answer; this method itself calls nothing on
        /// VoiceControlModel.
        /// </summary>
        public async Task<StopLocalRecordResponseEventArgs> StopLocalRecordRequestAsync()
        {
            var rtn = await MCClient.StopLocalRecordRequestAsync();
            App.logger.InfoFormat("StopLocalRecordRequestAsync, IsSuccessful: {0}", rtn.IsSuccessful);
            return rtn;
        }

        /// <summary>
        /// Uploads with the meeting id and the token kept by StartLocalRecordRequestAsync, copying
        /// the path list before it is handed over, and adds each file the upload returns to
        /// AddingFiles.
        /// </summary>
        public void UploadLocalRecordFile(List<string> filePath, Action<FileBase> callback = null, bool isConfidential = false, bool shareEnabled = true)
        {
            foreach (var file in UploadFile.UploadFileAndAttachToMeetingViaSpecialTokens(repository, MeetingId.ToString(), AccessTokenLocalRecord.ToString(), filePath.ToList(), callback, isConfidential, shareEnabled, false))
            {
                AddingFiles.Add(file);
            }

        }
        #endregion Local Record
    }
}
