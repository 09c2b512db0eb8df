/*
 * Runs a guest's meeting session in the main window. The constructor calls CreateAndShowMeeting
 * and then sets a joining title. GuestJoinMeeting makes the first join behind a cancelable
 * progress dialog, and OnDisconnectMeeting retries joining on the UI dispatcher after a
 * disconnect. A successful join selects MeetingVM, which also sets the window title. A failure or
 * a leave ends with Closed being raised, either directly or through OnLeftMeeting, so owners
 * listen to Closed to drop the guest view. OnClosing passes the close decision to MeetingVM.
 */
using ProtoBuf.Message;
using System;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    internal class MainGuestViewModel : AbstractMainViewModel
    {
        /// <summary>
        /// Backing field for SelectedSubViewModel; OnLeftMeeting sets it back to null.
        /// </summary>
        private SubViewModel selectedSubViewModel;
        /// <summary>
        /// Limit on NotAcceptable retries in the rejoin loop. With 10000 ms between retries, 24
        /// retries wait about 240 seconds before the session is left.
        /// </summary>
        private const int MAX_GUESTLOGIN_RETRY_COUNT = 24;
        /// <summary>
        /// Wait in milliseconds before retrying after a NotAcceptableException; other retries wait
        /// 1000 ms.
        /// </summary>
        protected const int RECONNECT_INTERVAL_GUESTLOGIN_RETRY = 10000;
        /// <summary>
        /// Raised when a join is canceled or fails, when a failed join result is shown, and after
        /// the meeting is left.
        /// </summary>
        public event EventHandler Closed;
        public SubViewModel SelectedSubViewModel
        {
            get => selectedSubViewModel;
            // Title and formatter change only for a non-null value, so clearing the selection
            // keeps the current title.
            set
            {
                SetProperty(ref selectedSubViewModel, value);
                if (value != null)
                {
                    // The formatter is emptied on the BigPad1 device and restored to the default
                    // elsewhere, before the sub view's Title is copied.
                    if (App.BigPadAccessor.IsBigPad1)
                    {
                        TitleFormater = "";
                    }
                    else
                    {
                        TitleFormater = DEFALULT_TITLE_FORMATER;
                    }
                    Title = value.Title;
                }
            }
        }

        public MainGuestViewModel(Model.Repository.Repository repo, VoiceControlModel voiceControlModel) : base(repo, voiceControlModel)
        {
            CreateAndShowMeeting();
            Title = Resources.Strings.Guest_Joining_Meeting_Title;
        }

        public async Task GuestJoinMeeting()
        {
            // The cancel callback closes the meeting and raises Closed by itself, so the rest of
            // this method stops after the awaited join returns; the IsOpen check keeps it from
            // closing the dialog twice.
            var progressController = await DialogManager.ShowProgressAsync(Resources.Strings.Guest_Joining_Meeting_Title, Resources.Strings.Joining_Meeting_Message, true, () =>
            {
                MeetingVM.MeetingModel.CancleGuestRequestJoinMeeting();
                MeetingVM.Close();
                EventHandlerHelper.RaiseEvent(Closed, this);
            });
            App.logger.Info("Do Guest Join");
            var result = await MeetingVM.MeetingModel.GuestJoinMeeting();
            if (progressController.IsOpen) { await progressController.CloseAsync(); }
            if (progressController.IsCanceled) { return; }
            if (result == JoinStatus.JoinSuccess)
            {
                SelectedSubViewModel = MeetingVM;
                return;
            }
            // Any result other than JoinSuccess shows its error text, then closes MeetingVM and
            // raises Closed once.
            await DialogManager.ShowMessageAsync(MeetingVM.MeetingModel.JoinMeetingErrorMessage(result));
            MeetingVM.Close();
            EventHandlerHelper.RaiseEvent(Closed, this);
        }

        /// <summary>
        /// The work is queued with BeginInvoke, so this returns at once and the dialogs run on the
        /// UI thread. Only the Joining, Joined and Started states start a rejoin; other states and
        /// a null argument do nothing.
        /// </summary>
        protected override void OnDisconnectMeeting(MeetingViewModel meetingViewModel)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                if (meetingViewModel != null)
                {
                    // Canceled by the dialog's cancel button so that a pending Task.Delay throws
                    // TaskCanceledException and leaves the loop through the outer catch.
                    var cancellationTokenSource = new CancellationTokenSource();
                    // Set only when a NotAcceptable failure is retried; it selects the 10 second
                    // wait and is then reset to null.
                    NotAcceptableException notEx = null;
                    // Counts only NotAcceptable retries; other unmatched GuestLoginExceptions
                    // retry after 1 second without raising it.
                    int RetryCount = 0;
                    switch (meetingViewModel.MeetingModel.MeetingStatus)
                    {
                        case MeetingStatusType.Joining:
                        case MeetingStatusType.Joined:
                        case MeetingStatusType.Started:
                            var controllerSetting = new MetroDialogSettings()
                            {
                                NegativeButtonText = Resources.Strings.ButtonContent_Leave
                            };
                            string title = string.Empty;
                            string content = string.Empty;
                            if (meetingViewModel.MeetingModel.MeetingStatus == MeetingStatusType.Joining)
                            {
                                //? 最初にMeeting接続中
                                title = Resources.Strings.Guest_Joining_Meeting_Title;
                                content = Resources.Strings.Joining_Meeting_Message;
                            }
                            else
                            {
                                //? JoinMeetingAPI後の再接続中
                                title = Resources.Strings.Meeting_ReJoin;
                                content = Resources.Strings.Meeting_ReJoin_WarningForLeave;
                            }
                            // The callback only cancels the token; the loop also checks IsCanceled
                            // after each failed try.
                            var progressController = await DialogManager.ShowProgressAsync(title, content, true, ()=> {
                                cancellationTokenSource.Cancel();
                            }, controllerSetting);
                            meetingViewModel.InkModel.CloseToolbarWithMouseMode();
                            var message = string.Empty;                
                            try
                            {
                                // Each pass makes one GuestRejoinMeeting call. Any returned status
                                // ends the loop: success leaves message empty, and a failed status
                                // fills it.
                                while (true)
                                {
                                    try
                                    {
                                        var result = await meetingViewModel.MeetingModel.GuestRejoinMeeting();
                                        if (result == JoinStatus.JoinSuccess)
                                        {
                                            SelectedSubViewModel = MeetingVM;
                                        }
                                        else
                                        {
                                            message = MeetingVM.MeetingModel.JoinMeetingErrorMessage(result);
                                        }
                                        break;
                                    }
                                    catch (GuestLoginException e)
                                    {
                                        //? JoinMeeting APIの呼び出しの失敗
                                        if (e.Exception is InvalidSessionException)
                                        {
                                            //? Kill済みであり、再接続は不可なのでリトライしない。
                                            message = Resources.Strings.JoinStatus_JoinError;
                                            break;
                                        }
                                        else if (e.Exception is AuthorizationException)
                                        {
                                            //? サーバ内の認証、セッション情報が無いため、正しく制御されていないのでリトライしても書く方しない。
                                            message = Resources.Strings.JoinStatus_JoinError;
                                            break;
                                        }
                                        else if (RetryCount == MAX_GUESTLOGIN_RETRY_COUNT)
                                        {
                                            //? リトライ回数を超えたら、リトライしない。
                                            break;
                                        }
                                        else if (e.Exception is NotAcceptableException)
                                        {
                                            //? サーバ起動待機中の場合、指定時間待機でリトライ
                                            notEx = (NotAcceptableException)e.Exception;
                                            RetryCount++;
                                        }
                                    }
                                    // A cancel during the attempt stops the loop before another
                                    // wait starts.
                                    if (progressController.IsCanceled) { break; }
                                    if (notEx != null)
                                    {
                                        //? 指定時間待機後にGuestLoginから再開
                                        await Task.Delay(RECONNECT_INTERVAL_GUESTLOGIN_RETRY, cancellationTokenSource.Token);
                                        notEx = null;
                                    }
                                    else
                                    {
                                        //? 1秒待機後にMeetingConnectから再開 
                                        await Task.Delay(1000, cancellationTokenSource.Token);                            
                                    }
                                }
                            }
                            catch (TaskCanceledException)
                            {
                                //? 処理なし
                            }
                            catch (Exception ex)
                            {
                                // Any other exception is logged and turned into the generic join
                                // error, so the message branch below leaves the meeting.
                                App.logger.Error("MainGuestViewModel, OnDisconnectMeeting, ex.InnerException: " + ex.InnerException);
                                App.logger.Error("MainGuestViewModel, OnDisconnectMeeting, ex.Message: " + ex.Message);
                                App.logger.Error("MainGuestViewModel, OnDisconnectMeeting, ex.StackTrace: " + ex.StackTrace);
                                message = Resources.Strings.JoinStatus_JoinError;
                            }
                            // Three outcomes follow the loop. An error message closes the dialog,
                            // shows the message and leaves. A cancel or exhausted retries closes
                            // the dialog and leaves without a message. Otherwise the rejoin
                            // succeeded, so voice control leaves its meeting state with true and
                            // the dialog is closed.
                            if (!string.IsNullOrEmpty(message))
                            {
                                //? 再接続に失敗したので、これまでに接続した会議情報をALLClearして、離脱させ、会議失敗メッセージを表示する。
                                await progressController.CloseAsync();
                                await meetingViewModel.MeetingModel.ShowDoCloseMeetingMessage(message);
                                await meetingViewModel.MeetingModel.LeaveMeeting();
                            }
                            else if (progressController.IsCanceled || RetryCount == MAX_GUESTLOGIN_RETRY_COUNT)
                            {
                                //? 自ら、ダイアログを閉じるか、リトライ回数を超えたので、接続した会議情報をALLClearして離脱
                                await progressController.CloseAsync();
                                await meetingViewModel.MeetingModel.LeaveMeeting();
                            }
                            else
                            {
                                //? 会議再接続ダイアログを閉じ、接続状態をリセット
                                if (voiceControlModel != null)
                                {
                                    await voiceControlModel.LeaveMeeting(true);
                                }
                                await progressController.CloseAsync();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }));
        }

        /// <summary>
        /// Returns null when there is no MeetingVM, and otherwise MeetingVM's answer, where false
        /// stops the close.
        /// </summary>
        public async Task<bool?> OnClosing()
        {
            bool? result = null;
            if (MeetingVM != null)
            {
                result = await MeetingVM.OnClosing();
                if (result == false)
                {
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the selection first, then runs the base handling, and raises Closed last so
        /// listeners act after the meeting state is cleared.
        /// </summary>
        protected override void OnLeftMeeting()
        {
            SelectedSubViewModel = null;
            base.OnLeftMeeting();
            EventHandlerHelper.RaiseEvent(Closed, this);
        }

    }
}
