/*
 * Invites a TV-conference device into the current meeting and sends DTMF tones on its behalf. On
 * construction it fetches the available profiles from the API service into an observable list and
 * selects the first one. The invite command takes the selected profile id, the connect string and
 * the optional name, awaits the meeting model's connect request and turns the result into a
 * notification. Tone buttons push characters onto a concurrent queue, and a dispatcher timer
 * drains that queue one character per tick, spacing them by the configured tone length plus 300
 * ms. IsExecuting is raised by the invite command and lowered by the response or by a meeting
 * disconnect.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ProtoBuf.Message;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    class InviteTVConferenceWindowViewModel : ModelBase
    {
        IAPIService apiService;
        MeetingModel meetingModel;
        VoiceMeeting voiceMeeting;

        /// <summary>
        /// 保存DTMF信息（序列）
        /// </summary>
        ConcurrentQueue<char> toneQueue;
        /// <summary>
        /// 驱动Tone发生器时钟
        /// </summary>
        System.Windows.Threading.DispatcherTimer tonePlayTimer;

        public InviteTVConferenceWindowViewModel(IAPIService apiService,MeetingModel meetingModel)
        {
            this.apiService = apiService;
            this.meetingModel = meetingModel;
            voiceMeeting = VoiceMeeting.GetInstance(App.logger);

            TVConferenceProfiles = new System.Collections.ObjectModel.ObservableCollection<TVConferenceProfile>();
            // Registering a lock object with WPF lets the collection be filled from a thread other
            // than the UI thread while bindings read it, in case the profile callback runs on such
            // a thread.
            BindingOperations.EnableCollectionSynchronization(TVConferenceProfiles, new object());
            LoadTVConferenceProfiles();

            toneQueue = new ConcurrentQueue<char>();
            // The zero interval set below makes the first tick after Start fire at once; the tick
            // handler then widens it for the tones that follow.
            tonePlayTimer = new System.Windows.Threading.DispatcherTimer();
            // Start Up 时由触发逻辑开始驱动定时器
            tonePlayTimer.Interval = TimeSpan.FromMilliseconds(0);
            tonePlayTimer.Tick += tonePlayTimer_Tick;

            // Subscribed here and removed in OnDispose, so IsExecuting is cleared if the meeting
            // drops while an invite is still waiting for its response.
            meetingModel.Disconnected += MeetingModel_Disconnected;

        }
        void toneQueue_OnDeQueueFromEmptyQueue(object sender, EventArgs e)
        {
            // 队列为空,停掉驱动DTMF发送的定时器
            this.tonePlayTimer.Stop();
            this.tonePlayTimer.Interval = TimeSpan.FromMilliseconds(0);

        }

        void toneQueue_OnEnQueueBegin(object sender, EventArgs e)
        {
            // 当DTMF开始从队列中发送时,驱动播放DTMF声音的定时器
            this.tonePlayTimer.Start();

        }

        /// <summary>
        /// Each tick sends at most one tone. The interval is reset to TonePlayMsec + 300 before
        /// dequeuing, so with TonePlayMsec = 200 the first queued tone goes at once and each later
        /// one follows 500 ms after the previous, leaving a 300 ms gap after each 200 ms tone. When
        /// the queue is empty the timer stops, and the tone button command restarts it.
        /// </summary>
        void tonePlayTimer_Tick(object sender, EventArgs e)
        {
            // 定时器驱动发送发送DTMF序列后
            // 检查队列中是否存在值:
            // 如果存在则驱动发送在队列中等待发送的DTMF
            // 如果不存在则暂时停止驱动DTMF发送的定时器
            this.tonePlayTimer.Interval = TimeSpan.FromMilliseconds(MelviNor.Client.Desktop.Application.Properties.Settings.Default.TonePlayMsec + 300);

            char result;

            bool isDequeueSuccess = this.toneQueue.TryDequeue(out result);
            if (isDequeueSuccess)
            {
                this.voiceMeeting.SendDTMF(result, Properties.Settings.Default.TonePlayMsec);
            }
            else
            {
                this.tonePlayTimer.Stop();
            }
        }
        void MeetingModel_Disconnected(object sender, EventArgs e)
        {
            IsExecuting = false;
        }


        /// <summary>
        /// Detaches the two handlers attached in the constructor, so the timer and the meeting
        /// model no longer call into this instance.
        /// </summary>
        protected override void OnDispose()
        {
            this.tonePlayTimer.Tick -= tonePlayTimer_Tick;
            this.meetingModel.Disconnected -= MeetingModel_Disconnected;

            base.OnDispose();
        }


        #region Conference Profiles

        void LoadTVConferenceProfiles()
        {
            // The callback runs when the request completes; on error it shows the exception text
            // and returns, leaving the list empty and SelectedProfile null.
            apiService.GetVidyoProfile(args =>
            {
                if (args.HasError)
                {
                    MessageBox.Show(args.Exception.ToString());
                    return;
                }

                foreach (var profile in args.Result)
                {
                    TVConferenceProfiles.Add(new TVConferenceProfile { Id = profile.Profile, Description = profile.Description });
                }

                // Null when the service returned no profiles; InviteTVConference then sends an
                // empty profile id.
                SelectedProfile = TVConferenceProfiles.FirstOrDefault();
            });
        }
        public System.Collections.ObjectModel.ObservableCollection<TVConferenceProfile> TVConferenceProfiles { get; set; }


        TVConferenceProfile _SelectedProfile = null;
        /// <summary>
        /// Reference comparison in the setter skips the change notification when the same profile
        /// is set again.
        /// </summary>
        public TVConferenceProfile SelectedProfile
        {
            get
            {
                return this._SelectedProfile;
            }

            set
            {
                if (_SelectedProfile == value) return;

                _SelectedProfile = value;
                this.OnPropertyChanged("SelectedProfile");
            }
        }

        string GetSelectedProfileId()
        {
            if (this.SelectedProfile == null)
            {
                return string.Empty;
            }

            return this.SelectedProfile.Id;
        }

        #endregion

        bool _IsExecuting = false;
        public bool IsExecuting {
            get
            {
                return this._IsExecuting;
            }
            set 
            {
                if (this._IsExecuting != value)
                {
                    this._IsExecuting = value;
                    this.OnPropertyChanged("IsExecuting");
                }
            }
        }



        RelayCommand _InviteTVConferenceCommand = null;
        public System.Windows.Input.ICommand InviteTVConferenceCommand
        {
            get
            {
                if (this._InviteTVConferenceCommand == null)
                {
                    // Created once and cached. IsExecuting goes true before the call, and because
                    // InviteTVConference is async void the command returns at its first await; the
                    // flag is lowered later by the response or by Disconnected.
                    this._InviteTVConferenceCommand = new RelayCommand((p) =>
                    {
                        IsExecuting = true;

                        InviteTVConference();
                    });
                }
                return this._InviteTVConferenceCommand;
            }
        }

        void CleanInput()
        {
            this.SelectedProfile = this.TVConferenceProfiles.FirstOrDefault();
            this.ConnectString = string.Empty;
            this.Name = string.Empty;
        }


        RelayCommand _ToneButtonClickCommand = null;
        public System.Windows.Input.ICommand ToneButtonClickCommand
        {
            get
            {
                if (this._ToneButtonClickCommand == null)
                {
                    // The parameter should be a one-character string such as "5"; for anything
                    // else (null, "", "12") char.TryParse leaves '\0', and that value is queued as
                    // it is.
                    this._ToneButtonClickCommand = new RelayCommand((p) =>
                    {
                        char result;
                        char.TryParse(p as string, out result);

                        this.toneQueue.Enqueue(result);

                        // Only an idle timer is restarted, with interval 0 so the tone plays at
                        // once; while the timer runs, the new tone waits behind earlier ones and
                        // goes out on a later tick.
                        if (!this.tonePlayTimer.IsEnabled)
                        {
                            this.tonePlayTimer.Interval = TimeSpan.FromMilliseconds(0);
                            this.tonePlayTimer.Start();
                        }
                    });
                }
                return this._ToneButtonClickCommand;
            }
        }


        /// <summary>
        /// 邀请TV会议
        /// </summary>
        async void InviteTVConference()
        {
            string profileId = GetSelectedProfileId();
            string sipName = this.ConnectString;
            string name = this.Name;
            // The display name falls back to the raw connect string when Name is null or empty,
            // e.g. Name "" and ConnectString "room-a" shows "room-a".
            string tvConferenceName = string.IsNullOrEmpty(name) ? sipName : name;
            // Only the connect string is trimmed, with null treated as empty; the name is passed
            // as typed, so the display text above may keep spaces that the request drops.
            ConnectTVConferenceDeviceResponseEventArgs result = await meetingModel.PublishConnectTVConferenceDeviceRequest(profileId, (this.ConnectString ?? string.Empty).Trim(), name);
            IsExecuting = false;

            // 消息提示
            string message = "";
            // Stays true for every result except Success, where the response decides it; this
            // keeps failures on the plain notification path below.
            bool allMediaConneced = true;

            switch (result.Result)
            {
                case ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.Success:
                    message = string.Format(Strings.InviteTVConference_Success_Message, tvConferenceName);
                    allMediaConneced = result.TVConferenceAllMediaChannelsReady;
                    break;
                case ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.AlreadyConnected:
                    message = string.Format(Strings.InviteTVConference_Error_Reason_AlreadyConnected, tvConferenceName);
                    break;
                case ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.MaxConnectCountLimited:
                    message = string.Format(Strings.InviteTVConference_Error_Reason_LimitOver, tvConferenceName);
                    break;
                case ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.NoRights:
                    message = string.Format(Strings.InviteTVConference_Error_Reason_NoRight, tvConferenceName);
                    break;
                // ServerError and any result value not listed here share the server-error text.
                case ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.ServerError:
                default:
                    message = string.Format(Strings.InviteTVConference_Error_Reason_ServerError, tvConferenceName);
                    break;
            }

            // 错误信息的显示，会议室内用所有参会者都能看到的专用区域，一般会议主画面 显示错误信息
            // 但是对于只有视频的tv会议，因为没有一个图形区域可以像正常显示提示信息被所有参会者看到
            // 所以需要使用这种弹出框的方式进行显示类似“xxx tv会议连接成功“，”xxx tv会议连接失败“
            if (result.Result == ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.Success &&
                allMediaConneced == false)
            {
                // 部分媒体通道未连接上的
                message = string.Format(Strings.TVConference_Connect_Result_With_Some_Channels_Not_Connected, tvConferenceName);
                meetingModel.FireAlertNotificationMessage(message);
            }
            else 
            {
                // 全部媒体通道连接上的 或 连接失败的
                meetingModel.FireNotificationMessage(message);
            }
        }

        public string ConnectString
        {
            get
            {
                return this._ConnectString;
            }

            set
            {
                if (_ConnectString == value) return;

                _ConnectString = value;
                this.OnPropertyChanged("ConnectString");
            }
        }
        string _ConnectString = null;


        public string Name
        {
            get
            {
                return this._Name;
            }

            set
            {
                if (_Name == value) return;

                _Name = value;
                this.OnPropertyChanged("Name");
            }
        }
        string _Name = null;
    }


    /// <summary>
    /// A selectable profile: Id is what the invite request sends, and Description is shown beside
    /// it.
    /// </summary>
    class TVConferenceProfile : UIFramework.ModelBase
    {
        public string Id
        {
            get
            {
                return this._Id;
            }

            set
            {
                if (_Id == value) return;

                _Id = value;
                this.OnPropertyChanged("Id");
            }
        }
        string _Id = null;


        public string Description
        {
            get
            {
                return this._Description;
            }

            set
            {
                if (_Description == value) return;

                _Description = value;
                this.OnPropertyChanged("Description");
            }
        }
        string _Description = null;

        /// <summary>
        /// Joins Id and Description with a colon, e.g. Id "p1" and Description "HD" give "p1:HD"; a
        /// null part shows as empty, so a profile with no description gives "p1:".
        /// </summary>
        public string DisplayName
        {
            get
            {
                return string.Format("{0}:{1}",this.Id,this.Description);
            }
        }
    }

}
