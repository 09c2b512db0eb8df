/*
 * Runs an echo-cancellation audio test wizard. It binds the chosen speaker and microphone to the
 * device-control layer, asks the EC middleware to change test steps, and turns what the middleware
 * reports through InfoCallback into bindable properties for the UI. ChangeECTestStep only sends a
 * request, and ECanTestStep moves only when InfoCallback reports a new step, so the timed
 * sequences in StartNoiseTesting and StartAdjustedVoiceTest re-check the reported step and a
 * cancel flag after every await. Noise calibration samples dB values while IsCollectingNoiseDB is
 * set, derives a limiter from them, then raises it while the processed mic energy stays high.
 * SetWizardTestDevice snapshots the stored volume and noise settings so CancelWizardTestDevice can
 * restore them, while SaveWizardResults keeps the tested values; both save through
 * App.SaveSettings.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.ECManaged;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Client.VoicemeetingManaged;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.ViewModel.ECTestState;
using MelviNor.Client.Desktop.Application.Resources;
namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// ModelBase supplies OnPropertyChanged, used by every bindable property here, and the Dispose
    /// that this class's Dispose calls last.
    /// </summary>
    public class ECControlModel : ModelBase
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Lowest acceptable noise limiter in dB. A measured limiter below this turns the noise
        /// gate off instead of using it.
        /// </summary>
        private const int MinNoiseLimiter = 5;
        private const int NoiseTestTime = 10000;
        private const int VoiceRecordTime = 10000;
        /// <summary>
        /// Noise samples in whole dB. InfoCallback adds them through PutNoiseDB while
        /// IsCollectingNoiseDB is true, and each noise test clears the list when it starts.
        /// </summary>
        private List<int> noiseDBList = new List<int>();
        /// <summary>
        /// Cap for NoiseLevel, applied both to the measured limiter and to each +2 step of the
        /// adjustment loop.
        /// </summary>
        private const int MaxNoiseLimiter = 40;
        /// <summary>
        /// Threshold on the normalized MicEnergy, which runs from 0 to about 1. While the energy
        /// stays above it, the adjustment loop in StartNoiseTesting keeps raising NoiseLevel.
        /// </summary>
        private const float MaxAllowedNoiseMicEnergy = 0.1f;     
        /// <summary>
        /// Middleware handle used for every engine call. Dispose destroys it and sets the field to
        /// null.
        /// </summary>
        private ECMiddleWare ECMiddle= ECMiddleWare.GetInstance(App.logger);
        private Repository.IRepository repository;
        public ConfigModel ConfigModel { get; private set; }
        /// <summary>
        /// Set only by UpdateDeviceModel. The device setters and DeviceModel_PropertyChanged read
        /// its lists, so it has to be assigned before any device is.
        /// </summary>
        public DeviceModel DeviceModel { get; private set; }
        
        

        public event EventHandler OnRequestedCancelTestWizard;
        /// <summary>
        /// The bool is true when the wizard ends through CancelTestAsync or CloseTestEC, and false
        /// when it ends through EndTestAsync.
        /// </summary>
        public event EventHandler<bool> OnAudioTestWizardDone;
        public event EventHandler OnAudioTestWizardOpened;

        private readonly DeviceControl deviceControl;

        /// <summary>
        /// Resolved relative to App.CurrentExecutingDirectory; PlayVoiceTesterFile fills {0}.
        /// </summary>
        private const string VOICE_TESTER_FILE_NAME = @"share\linphone\HelloMelviNor_{0}.wav";

        private bool _CanStartAudioTestWizard;
        public bool CanStartAudioTestWizard
        {
            get { return _CanStartAudioTestWizard; }
            set
            {
                if (_CanStartAudioTestWizard != value)
                {
                    _CanStartAudioTestWizard = value;
                    OnPropertyChanged("CanStartAudioTestWizard");
                }
            }
        }

        /// <summary>
        /// SetAgc and IsAdptiveAnalogMode look entries up here, either the matched spec or the one
        /// named VoiceControlModel.DefualtDeviceName, so the list is expected to be filled before
        /// those run in auto mode.
        /// </summary>
        public ObservableCollection<AudioDeviceSpec> AudioDeviceSpecList { get; set; }
        /// <summary>
        /// Spec entry matched to the current speaker and mic by DecideUseDeviceSpecTables. Null
        /// means no match, and SetAgc and IsAdptiveAnalogMode then use the default-named entry
        /// instead.
        /// </summary>
        private AudioDeviceSpec currentAudioDeviceSpec;

        /// <summary>
        /// Hooks the five device-control volume and mute events so the model follows changes made
        /// outside the wizard; Dispose removes the same handlers. ConfigModel is assigned before
        /// UpdateCanStartAudioTestWizard, which reads it.
        /// </summary>
        public ECControlModel(Repository.IRepository repository)
        {
            this.repository = repository;

            this.ConfigModel = repository.ConfigModel;
            

            deviceControl = DeviceControl.GetInstance();
            deviceControl.OnSpeakerVolumeChanged += deviceControl_OnSpeakerVolumeChanged;
            deviceControl.OnPlaybackVolumeChanged += deviceControl_OnPlaybackVolumeChanged;
            deviceControl.OnSpeakerMuteChanged += deviceControl_OnSpeakerMuteChanged;
            deviceControl.OnMicVolumeChanged += deviceControl_OnMicVolumeChanged;
            deviceControl.OnMicMuteChanged += deviceControl_OnMicMuteChanged;

            UpdateCanStartAudioTestWizard();
            
            // The backing fields are written directly, so the NoiseGate and NoiseLevel setters,
            // which forward to SetAgc, do not run during construction.
            _NoiseGate = Settings.Default.NoiseGate2;
            _NoiseLevel = Settings.Default.NoiseLevel2;
        }

        /// <summary>
        /// Put noise DB from ECMiddleware
        /// </summary>
        public void PutNoiseDB(int noiseDB)
        {
            noiseDBList.Add(noiseDB);
        }

        /// <summary>
        /// Get the noise limiter value
        /// </summary>
        public int GetNoiseLimiter()
        {
            if (noiseDBList.Count == 0)
            {
                return -1;//測試時間過短，雜訊取樣數為0，測試沒效
            }
            int finallNoiseDbCount = noiseDBList.Count;

            // Sorts the samples in descending order and drops the top 10 percent, rounding the
            // count down. It returns the largest remaining value plus 1. Example: with 20 samples
            // it drops 2, so the third-largest value plus 1 is returned. With 9 or fewer samples
            // nothing is dropped and the result is the maximum plus 1.
            var tmpNoiseDB = noiseDBList.OrderByDescending(value => value).ToList();
            int subCountForAvg = (int)(finallNoiseDbCount * 0.1);
            tmpNoiseDB.RemoveRange(0, subCountForAvg);
            return tmpNoiseDB.FirstOrDefault() + 1;
            
        }

        private bool isNoiseTesting;
        public bool IsNoiseTesting
        {
            get { return isNoiseTesting; }
            private set
            {
                if (isNoiseTesting != value)
                {
                    isNoiseTesting = value;
                    OnPropertyChanged("IsNoiseTesting");
                    // The noise test's running state also controls whether the progress view
                    // shows. Hiding it also hides the bar, through the IsShowProgress setter.
                    IsShowProgress = value;                    
                    
                    // Dispatcher.Invoke runs the command requery on the UI thread whichever thread
                    // sets the property; when called on the UI thread itself it runs inline.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                    
                }
            }
        }

        private bool _IsShowProgress; //ProgressView
        public bool IsShowProgress
        {
            get { return _IsShowProgress; }
            set
            {
                if (_IsShowProgress != value)
                {
                    _IsShowProgress = value;
                    OnPropertyChanged("IsShowProgress");
                    if (!value)  //結束時，setting false
                    {
                        IsShowProgressBar = false;
                    }
                    
                }
            }
        }

        private bool _IsAdjutedVoiceTesting;
        public bool IsAdjutedVoiceTesting
        {
            get { return _IsAdjutedVoiceTesting; }
            set
            {
                if (_IsAdjutedVoiceTesting != value)
                {
                    _IsAdjutedVoiceTesting = value;
                    OnPropertyChanged("IsAdjutedVoiceTesting");
                    // Ending the adjusted voice test also hides the progress view and tears down
                    // all three countdown timers, which stops any countdown still running.
                    IsShowProgress = value;
                    if (!value)
                    {
                        DisposeTimes();
                    }

                }
            }
        }

        private string _ProgressMessage;
        public string ProgressMessage
        {
            get { return _ProgressMessage; }
            set
            {
                if (_ProgressMessage != value)
                {
                    _ProgressMessage = value;
                    OnPropertyChanged("ProgressMessage");
                }
            }
        }

        private bool _IsShowProgressBar;
        public bool IsShowProgressBar
        {
            get { return _IsShowProgressBar; }
            set
            {
                if (_IsShowProgressBar != value)
                {
                    _IsShowProgressBar = value;
                    OnPropertyChanged("IsShowProgressBar");
                }
            }
        }

        private int _ProgressValue;
        public int ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                if (_ProgressValue != value)
                {
                    _ProgressValue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }

        private int _ProgressMaxValue;
        public int ProgressMaxValue
        {
            get { return _ProgressMaxValue; }
            set
            {
                if (_ProgressMaxValue != value)
                {
                    _ProgressMaxValue = value;
                    OnPropertyChanged("ProgressMaxValue");
                }
            }
        }

        private bool _IsCollectingNoiseDB;
        public bool IsCollectingNoiseDB
        {
            get { return _IsCollectingNoiseDB; }
            set
            {
                if (_IsCollectingNoiseDB != value)
                {
                    _IsCollectingNoiseDB = value;
                    OnPropertyChanged("IsCollectingNoiseDB");
                }
            }
        }
        /// <summary>
        /// Created on first use and reused after that. DisposeTimes stops it and discards it.
        /// </summary>
        private DispatcherTimer noiseCheckerTimer;
        /// <summary>
        /// Takes about 10 seconds in total to match the 10-step countdown: 4 s of sampling, then up
        /// to three 2 s adjustment rounds, then a 2 s wait for each round not used. Example: if the
        /// first round finds MicEnergy at or below 0.1, maxAdjustCount is 2 and the final wait is 4
        /// s, so the test lasts 4 + 2 + 4 = 10 s. Because the method is async void, callers cannot
        /// await it; they stop it by clearing IsNoiseTesting or setting IsCanceled.
        /// </summary>
        public async void StartNoiseTesting()
        {
            IsNoiseTesting = true;
            IsCollectingNoiseDB = true;
            // Samples from an earlier run are dropped so the limiter reflects only this run.
            noiseDBList.Clear();

            //ProgressView setting
            count = 10;
            ProgressMessage = string.Format(Strings.ECView_NoiseChecking, count);
            IsShowProgressBar = true;
            ProgressMaxValue = 10;
            ProgressValue = 0;


            // Checked before the countdown starts, so a test with IsCanceled already set never
            // starts its timer.
            if (IsNoiseTestCanceled()) return;
            StartNoiseCheckerTimer();

            // A return inside this lambda only leaves the continuation. The loop condition below
            // re-checks cancellation before any adjustment.
            await Task.Delay(4000).ContinueWith(task =>
            {
                //停止收集雜訊DB，開始計算雜訊上限
                IsCollectingNoiseDB = false; 

                if (IsNoiseTestCanceled()) return;

                //雜訊門檻離麥克風正常噪音背景需 > 5 dB，不然背景噪音太大系統無法使用噪音抑制，FW就會關閉噪音抑制
                var noiseLevel = GetNoiseLimiter();
                if (noiseLevel < MinNoiseLimiter)
                {
                    // With the gate off, the adjustment loop below does not run, and the final
                    // wait covers all three unused rounds (6 s).
                    NoiseGate = false;
                    return;
                }
                
                NoiseGate = true;
                // Example: samples topping out at 36 dB give a limiter of 37, so NoiseLevel
                // becomes 37. A limiter of 45 is clamped to 40, which also skips the adjustment
                // loop because its condition needs NoiseLevel below 40.
                NoiseLevel = Math.Min(noiseLevel, MaxNoiseLimiter);
            });


            int maxAdjustCount = 3;
            bool isBreak = false;
            // Each round waits 2 s and, while the processed mic energy stays above 0.1, raises
            // NoiseLevel by 2 up to 40. A quiet reading sets isBreak. Example: NoiseLevel 37 with
            // steady noise becomes 39 and then 40, and the loop stops on the cap after two rounds.
            while (NoiseGate && NoiseLevel < MaxNoiseLimiter && !IsNoiseTestCanceled() && maxAdjustCount > 0 && !isBreak)
            {
                maxAdjustCount--;   //迴圈最多次數:3            
                await Task.Delay(2000).ContinueWith(task =>
                {
                    if (IsNoiseTestCanceled()) return;

                    if (MicEnergy > MaxAllowedNoiseMicEnergy)
                    {
                        NoiseLevel = Math.Min(NoiseLevel + 2, MaxNoiseLimiter);
                    }
                    else
                    {
                        isBreak = true;
                        return;
                    }

                });
            }

            //最後讓使用者確認一次沒有講話時，麥克風
            if (maxAdjustCount > 0 && !IsNoiseTestCanceled())
            {                
                await Task.Delay(2000 * maxAdjustCount);                
            }

            // Clearing the flag through its setter also hides the progress view and refreshes
            // command states.
            IsNoiseTesting = false;
        }

        /// <summary>
        /// All three countdown timers decrement the shared count field, and each start resets it to
        /// 10.
        /// </summary>
        private void StartNoiseCheckerTimer()
        {
            count = 10;
            if (noiseCheckerTimer == null)
            {
                noiseCheckerTimer = new DispatcherTimer();
                noiseCheckerTimer.Interval = TimeSpan.FromMilliseconds(1000);
                noiseCheckerTimer.Tick += noiseCheckerTimer_Tick;
            }

            noiseCheckerTimer.Start();
        }

        /// <summary>
        /// Runs once per second. count goes from 10 down to 0 while ProgressValue goes from 0 up to
        /// 10; for example, after three ticks count is 7 and the bar shows 3 of 10. At zero the
        /// timer stops and the bar and message are cleared.
        /// </summary>
        void noiseCheckerTimer_Tick(object sender, EventArgs e)
        {
           count -= 1;
           ProgressMessage = string.Format(Strings.ECView_NoiseChecking, count);
           ProgressValue = 10 - count;
            if (count == 0)
            {
                noiseCheckerTimer.Stop();
                IsShowProgressBar = false;
                ProgressMessage = "";
            }

        }

        private DispatcherTimer voiceRecordTimer;
        /// <summary>
        /// Seconds left in the current countdown. The three Start*Timer methods, their tick
        /// handlers and the two test sequences all write it.
        /// </summary>
        private int count;
        private void StartVoiceRecordTimer()
        {
            count = 10;
            if (voiceRecordTimer == null)
            {
                voiceRecordTimer = new DispatcherTimer();
                voiceRecordTimer.Interval = TimeSpan.FromMilliseconds(1000);
                voiceRecordTimer.Tick += voiceRecordTimer_Tick;
            }

            voiceRecordTimer.Start();                      
        }

        /// <summary>
        /// Same countdown as noiseCheckerTimer_Tick, but shows the recording-time message.
        /// </summary>
        void voiceRecordTimer_Tick(object sender, EventArgs e)
        {
            count -= 1;
            ProgressMessage = string.Format(Strings.ECView_CountForRecordLeftTime, count);
            ProgressValue = 10 - count;
            if (count == 0)
            {
                voiceRecordTimer.Stop();
                IsShowProgressBar = false;
                ProgressMessage = "";
            }
        }


        private DispatcherTimer voicePlayTimer;
        private void StartVoicePlayTimer()
        {
            count = 10;
            if (voicePlayTimer == null)
            {
                voicePlayTimer = new DispatcherTimer();
                voicePlayTimer.Interval = TimeSpan.FromMilliseconds(1000);
                voicePlayTimer.Tick += voicePlayTimer_Tick;
            }

            voicePlayTimer.Start();                      
        }

        /// <summary>
        /// Same countdown as noiseCheckerTimer_Tick, but shows the playback-time message.
        /// </summary>
        void voicePlayTimer_Tick(object sender, EventArgs e)
        {
            count -= 1;
            ProgressMessage = string.Format(Strings.ECView_CountForPlayRecordedVoiceLeftTime, count);
            ProgressValue = 10 - count;
            if (count == 0)
            {
                voicePlayTimer.Stop();
                IsShowProgressBar = false;
                ProgressMessage = "";
            }
        }


        /// <summary>
        /// Becomes true once the adjusted test flag is cleared or a cancel is flagged. The flag is
        /// cleared by OnSpeakerChanged, by OnMicChanged or at the end of the sequence.
        /// </summary>
        private bool IsAdjutedVoiceTestingCanceled()
        {
            return (IsAdjutedVoiceTesting == false || IsCanceled);
        }

        private bool IsNoiseTestCanceled()
        {
            return (IsNoiseTesting == false || IsCanceled == true);
        }

        /// <summary>
        /// Runs a scripted sequence: a 3-2-1 prompt at one-second steps, recording with a 10 s
        /// countdown, then playback with another 10 s countdown. After every wait it returns if the
        /// test was cleared or canceled, leaving the middleware at whatever step it had reached.
        /// </summary>
        public async void StartAdjustedVoiceTest()
        {
            IsAdjutedVoiceTesting = true;
            //ProgressView setting
            ProgressMessage = string.Format(Strings.ECView_CountForRecordStart, 3);
            
            await Task.Delay(1000);
            if (IsAdjutedVoiceTestingCanceled())
                return;

            ProgressMessage = string.Format(Strings.ECView_CountForRecordStart, 2);
            
            await Task.Delay(1000);
            if (IsAdjutedVoiceTestingCanceled())
                return;

            ProgressMessage = string.Format(Strings.ECView_CountForRecordStart, 1);
            
            await Task.Delay(1000);
            if (IsAdjutedVoiceTestingCanceled())
                return;

            //開始錄音
            ChangeECTestStep(ECanTestStep.Recording);
            

            //ProgressView setting
            count = 10;
            ProgressMessage = string.Format(Strings.ECView_CountForRecordLeftTime, count);
            IsShowProgressBar = true;
            ProgressMaxValue = 10;
            ProgressValue = 0;
            
            if (IsAdjutedVoiceTestingCanceled())
                return;

            StartVoiceRecordTimer();
            if (IsAdjutedVoiceTestingCanceled())
                return;

            // Waits 300 ms longer than the 10 s countdown, so the engine can report RecordDone
            // on its own before it is forced below.
            await Task.Delay(10300); //make sure that step can be changed to RecordDone
            if (IsAdjutedVoiceTestingCanceled())
                return;

            // ECanTestStep holds the step last reported through InfoCallback. RecordDone is forced
            // only while the engine still reports Recording.
            if (ECanTestStep == ECanTestStep.Recording)
            {
                ChangeECTestStep(ECanTestStep.RecordDone);
            }
            

            await Task.Delay(200);
            if (IsAdjutedVoiceTestingCanceled())
                return;

            ChangeECTestStep(ECanTestStep.PlayingRecordedData);

            await Task.Delay(300);

            if (IsAdjutedVoiceTestingCanceled())
                return;
            
            count = 10;
            ProgressMessage = string.Format(Strings.ECView_CountForPlayRecordedVoiceLeftTime, count);

            IsShowProgressBar = true;
            ProgressMaxValue = 10;
            ProgressValue = 0;
            
            if (IsAdjutedVoiceTestingCanceled())
                return;
            StartVoicePlayTimer();

            await Task.Delay(10300);
            if (IsAdjutedVoiceTestingCanceled())
                return;
            
            // Same check as after recording: PlayRecordedDataDone is forced only if the engine
            // still reports playback.
            if (ECanTestStep == ECanTestStep.PlayingRecordedData)
            {
                ChangeECTestStep(ECanTestStep.PlayRecordedDataDone);
            }

            // Reaching the end clears the flag, which hides the progress view and disposes the
            // timers.
            IsAdjutedVoiceTesting = false;
        }

        private void deviceControl_OnMicMuteChanged(object sender, bool e)
        {
            CurrentMicMuted = e;
        }

        private void deviceControl_OnSpeakerMuteChanged(object sender, bool e)
        {
            MasterSpeakerMuted = e;
        }

        /// <summary>
        /// Disabled while a video conference is in progress, or when the configuration does not
        /// support video conferencing.
        /// </summary>
        public void UpdateCanStartAudioTestWizard(bool isInVidyoConference = false)
        {
            CanStartAudioTestWizard = ConfigModel.IsVideoConferenceSupported && !isInVidyoConference;
        }
        
        /// <summary>
        /// Moves the PropertyChanged subscription from the old device model to the new one, so only
        /// one model feeds DeviceModel_PropertyChanged. Passing null throws a
        /// NullReferenceException on the subscription line.
        /// </summary>
        public void UpdateDeviceModel(DeviceModel deviceModel)
        {
            if (this.DeviceModel != null)
            {
                this.DeviceModel.PropertyChanged -= DeviceModel_PropertyChanged;
            }

            this.DeviceModel = deviceModel;
            this.DeviceModel.PropertyChanged += DeviceModel_PropertyChanged;
        }

        /// <summary>
        /// During a test, when a device list changes and no device of that kind is selected yet,
        /// selects the model's current device. Outside a test, changes are ignored.
        /// </summary>
        private void DeviceModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Microphones":
                    if (!IsTesting) return;
                    if (DeviceModel.Microphones.Any() && MicAudioDevice == null)
                    {
                        MicAudioDevice = DeviceModel.CurrentMic;
                        
                    }

                    break;
                case "Speakers":
                    if (!IsTesting) return;
                    if (DeviceModel.Speakers.Any() && SpeakerAudioDevice == null)
                    {
                        SpeakerAudioDevice = DeviceModel.CurrentSpeaker;
                        
                    }
                    break;
                default:
                    break;
            }
        }

        void deviceControl_OnMicVolumeChanged(object sender, int e)
        {
            UpdateMicVolume(e);
        }

        void deviceControl_OnPlaybackVolumeChanged(object sender, int e)
        {
            UpdateSpeakerVolume(e);
        }

        void deviceControl_OnSpeakerVolumeChanged(object sender, int e)
        {
            MasterSpeakerVolume = e;
        }



        /// <summary>
        /// Last step reported by the middleware through InfoCallback, or None after a test ends.
        /// IsTesting treats None as no test running.
        /// </summary>
        private ECanTestStep _ECanTestStep;
        public ECanTestStep ECanTestStep
        {
            get { return _ECanTestStep; }
            set
            {
                if (_ECanTestStep != value)
                { 
                    _ECanTestStep = value;
                    OnPropertyChanged("ECanTestStep");

                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        /// <summary>
        /// Written only by DoStateCallbackProc and raises no change notification.
        /// </summary>
        private ECanState ecState;
        public ECanState ECState
        {
            get { return ecState; }
        }

        public AudioDevice TestDoneSpeakerAudioDevice { get; private set; }
        /// <summary>
        /// Records which speaker was in use when a test step finished. SaveWizardResults keeps the
        /// tested speaker volume only if this device still exists.
        /// </summary>
        public void SetTestDoneSpeaker()
        {
            TestDoneSpeakerAudioDevice = SpeakerAudioDevice;
        }

        public AudioDevice TestDoneMicAudioDevice { get; private set; }
        public void SetTestDoneMic()
        {
            TestDoneMicAudioDevice = MicAudioDevice;
        }

        private AudioDevice _SpeakerAudioDevice;
        public AudioDevice SpeakerAudioDevice
        {
            get { return _SpeakerAudioDevice; }
            set
            {                
                if (_SpeakerAudioDevice == value)
                {
                    return;
                }

                // Queued to run after this setter returns. If the value was cleared while speakers
                // exist, it picks the first display speaker, and that pick re-enters this setter
                // with a non-null device.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DeviceModel.Speakers.Any() && value == null)
                    {
                        SpeakerAudioDevice = DeviceModel.ForDisplaySpeakers.FirstOrDefault();
                    }
                }));

                _SpeakerAudioDevice = value;

                // A null while speakers are available skips the notifications and
                // OnSpeakerChanged, and the queued pick above supplies a device instead. A null
                // with no speakers is announced normally, so IsSpeakerReady becomes false.
                if (value == null && DeviceModel.Speakers.Any())
                {
                    return;
                }

                OnPropertyChanged("SpeakerAudioDevice");
                OnPropertyChanged("IsSpeakerReady");

                OnSpeakerChanged();

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }

        }

        private AudioDevice _MicAudoDevice;
        public AudioDevice MicAudioDevice
        {
            get { return _MicAudoDevice; }
            set
            {
                if(_MicAudoDevice == value)
                {
                    return;
                }

                // Same fallback as SpeakerAudioDevice: a null while microphones exist is later
                // replaced by the first display microphone, and only then are the notifications
                // and OnMicChanged raised.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DeviceModel.Microphones.Any() && value == null)
                    {
                        MicAudioDevice = DeviceModel.ForDisplayMicrophones.FirstOrDefault();
                    }
                }));

                _MicAudoDevice = value;

                if (value == null && DeviceModel.Microphones.Any())
                {
                    return;
                }

                OnPropertyChanged("MicAudioDevice");
                OnPropertyChanged("IsMicReady");

                OnMicChanged();

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }


        private int _SpeakerVolume;
        /// <summary>
        /// A value set from the UI is pushed to the device as playback volume. Device-reported
        /// changes arrive through UpdateSpeakerVolume instead, which updates the field without
        /// writing the value back to the device.
        /// </summary>
        public int SpeakerVolume
        {
            get { return _SpeakerVolume; }
            set
            {
                if (_SpeakerVolume != value)
                {
                    _SpeakerVolume = value;
                    OnPropertyChanged("SpeakerVolume");

                    deviceControl.SetPlaybackVolume(value);
                }
            }
        }

        void UpdateSpeakerVolume(int speakerVolume)
        {
            if (_SpeakerVolume != speakerVolume)
            {
                _SpeakerVolume = speakerVolume;
                OnPropertyChanged("SpeakerVolume");
            }
        }

        /// <summary>
        /// Follows the system speaker volume reported by deviceControl. Unlike SpeakerVolume, it is
        /// never written to the device here.
        /// </summary>
        private int _MasterSpeakerVolume;
        public int MasterSpeakerVolume
        {
            get { return _MasterSpeakerVolume; }
            set
            {
                if (_MasterSpeakerVolume != value)
                {
                    _MasterSpeakerVolume = value;
                    OnPropertyChanged("MasterSpeakerVolume");
                }
            }
        }

        private bool _MasterSpeakerMuted;
        public bool MasterSpeakerMuted
        {
            get { return _MasterSpeakerMuted; }
            set
            {
                if (_MasterSpeakerMuted != value)
                {
                    _MasterSpeakerMuted = value;
                    OnPropertyChanged("MasterSpeakerMuted");
                }
            }
        }

        private int _MicVolume;
        public int MicVolume
        {
            get { return _MicVolume; }
            set
            {
                if (_MicVolume != value)
                {
                    _MicVolume = value;
                    OnPropertyChanged("MicVolume");
                }
            }
        }

        /// <summary>
        /// Updates both the bound value and the device. SetMicVolumeFromUI only pushes the value
        /// already bound.
        /// </summary>
        public void SetMicVolumeAndSetToDevice(int volume)
        {
            MicVolume = volume;
            deviceControl.SetMicVolume(volume);
        }

        public void SetMicVolumeFromUI()
        {
            deviceControl.SetMicVolume(MicVolume);
        }

        /// <summary>
        /// Restores the stored mic volume to the UI and the device. In adaptive analog mode it then
        /// also gives the engine a starting analog level.
        /// </summary>
        private void SetMicVolume()
        {            
            MicVolume = Settings.Default.MicrophoneVolume;
            deviceControl.SetMicVolume(Settings.Default.MicrophoneVolume);
            
            if (IsAdptiveAnalogMode == false)
                return;

            //這邊要註記一下 若未來要根據適應類比模式， 若要取得目前mic volume 
            //Setting.Default.MIcrophoneVolume 有機會為錯誤， 因此增加一道從 
           //dll 讀取mic device volume, 若連此亦失敗 轉為讀取Settings.Default.MicrophoneVolume
            int micDevVol = deviceControl.GetMicVolume();
            if (micDevVol < 0) //此時表示 get failed
            {
                micDevVol = Settings.Default.MicrophoneVolume;
                App.logger.InfoFormat("[SetMicVolume] GetMicVolume from device failed. set level from Settings.Default.MicrophoneVolume. level = " + micDevVol.ToString());
            }

            ECMiddle.SetMicLevel(micDevVol);
        }

        /// <summary>
        /// Handles a mic volume change reported by the device. During a test the value also becomes
        /// the stored mic volume, which CancelWizardTestDevice overwrites with its snapshot. In
        /// adaptive analog mode the engine's analog level follows the new value.
        /// </summary>
        private void UpdateMicVolume(int micVolume)
        {
            if (_MicVolume != micVolume)
            {
                _MicVolume = micVolume;
                OnPropertyChanged("MicVolume");
            }

            if (IsTesting == true)
            {
                Settings.Default.MicrophoneVolume = micVolume;
                if (IsAdptiveAnalogMode == false)
                    return;
                ECMiddle.SetMicLevel(micVolume);
            }
        }

        /// <summary>
        /// In auto mode, reads the matched spec or, when none matched, the entry named
        /// VoiceControlModel.DefualtDeviceName; otherwise reads the manual MicAnalogLevelControl
        /// setting. SetMicVolume and UpdateMicVolume send mic levels to the engine only when this
        /// is true.
        /// </summary>
        bool IsAdptiveAnalogMode
        {
            get
            {
                if (Settings.Default.IsDeviceAutoSetting == true)  //自動模式
                {                    
                    return (currentAudioDeviceSpec !=null) ? currentAudioDeviceSpec.MicAnalogLevelControl
                                                           : AudioDeviceSpecList.FirstOrDefault(p => p.DeviceName == VoiceControlModel.DefualtDeviceName).MicAnalogLevelControl; 
                }
                else  
                {
                    return Settings.Default.MicAnalogLevelControl;
                }
            }
            
        }

        private bool _CurrentMicMuted;
        public bool CurrentMicMuted
        {
            get { return _CurrentMicMuted; }
            set
            {
                if (_CurrentMicMuted != value)
                {
                    _CurrentMicMuted = value;
                    OnPropertyChanged("CurrentMicMuted");
                }
            }
        }

        private bool _NoiseGate;
        public bool NoiseGate
        {
            get { return _NoiseGate; }
            set
            {
                if (_NoiseGate != value)
                {
                    _NoiseGate = value;
                    OnPropertyChanged("NoiseGate");
                    
                    // Every change is passed to SetAgc together with the current NoiseLevel.
                    SetAgc(value, NoiseLevel);

                    //強制刷新UI Command
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        private int _NoiseLevel;
        public int NoiseLevel
        {
            get { return _NoiseLevel; }
            set
            {
                if (_NoiseLevel != value)
                {
                    _NoiseLevel = value;
                    OnPropertyChanged("NoiseLevel");

                    // A level change is passed to SetAgc with the gate argument set to true,
                    // whatever NoiseGate holds.
                    SetAgc(true, value);
                }
            }
        }

        public bool IsMicReady
        {
            get
            {
                return (MicAudioDevice != null);
            }
        }

        public bool IsSpeakerReady
        {
            get
            {
                return (SpeakerAudioDevice != null) ? true : false;
            }
        }

        /// <summary>
        /// Any reported step other than None counts as testing. DeviceModel_PropertyChanged and
        /// UpdateMicVolume act only while this is true.
        /// </summary>
        public bool IsTesting
        {
            get
            {
                return (ECanTestStep != ECanTestStep.None) ? true : false;
            }
        }

        /// <summary>
        /// Set by CancelWizardTestDevice and cleared by Start. Both timed test sequences stop at
        /// their next check once it is set.
        /// </summary>
        public bool IsCanceled { get; set; }

        float micEnergy;
        float micNoAgcEnergy;
        int micNoAgcEnergyDB;
        /// <summary>
        /// Divisor that scales 10 * log10(value * 32767) into a range of roughly 0 to 1.
        /// </summary>
        const double db_max = 45.15436681;

        public float MicEnergy
        {
            get
            {
                return micEnergy;
            }
            set
            {
                // Raw energies of exactly 0 or 1 are kept as they are; any other value becomes 10
                // * log10(value * 32767) / db_max. Example: 0.5 gives 10 * log10(16383.5), about
                // 42.14, which scales to about 0.933. Values where value * 32767 is below 1 come
                // out negative.
                micEnergy = value == 0.0f || value == 1.0f ? value : (float)(10.0 * Math.Log10(value * 32767.0) / db_max);
                OnPropertyChanged("MicEnergy");
            }
        }

        public float MicNoAgcEnergy
        {
            get
            {
                return micNoAgcEnergy;
            }
            set
            {
                micNoAgcEnergy = value == 0.0f || value == 1.0f ? value : (float)(10.0 * Math.Log10(value * 32767.0) / db_max);
                // Converted back to whole dB for noise sampling. For 0.01, 10 * log10(327.67) is
                // about 25.15, so micNoAgcEnergyDB is 25; a raw 1 gives 45 and a raw 0 gives 0.
                micNoAgcEnergyDB = (int)(micNoAgcEnergy * db_max);
                OnPropertyChanged("MicNoAgcEnergy");
            }
        }

        float spkEnergy;
        public float SpkEnergy
        {
            get
            {
                return spkEnergy;
            }
            set
            {
                spkEnergy = value == 0.0f || value == 1.0f ? value : (float)(10.0 * Math.Log10(value * 32767.0) / db_max);
                OnPropertyChanged("SpkEnergy");
            }
        }

        private int _MicRawBefore;
        public int MicRawBefore
        {
            get { return _MicRawBefore; }
            set
            {
                if (_MicRawBefore != value)
                {
                    _MicRawBefore = value;
                    OnPropertyChanged("MicRawBefore");

                    // Maps the raw value with log10(raw / 100 + 1): 0 gives 0, 900 gives 1 and
                    // 9900 gives 2.
                    MicNoAgcEnergy_New = Math.Log10(value / 100.0 + 1.0); 
                }
            }
        }

        private int _MicRawAfter;
        int loop = 0;
        public int MicRawAfter
        {
            get { return _MicRawAfter; }
            set
            {
                // The derived energy is updated on every report, but MicRawAfter itself is stored
                // and announced only on every seventh call. While loop holds 0 to 5 the setter
                // returns early; the seventh call resets loop to 0 and goes on.
                MicEnergy_New = Math.Log10(value / 100.0 + 1.0);

                if (loop++ <= 5) return; else loop = 0;

                if (_MicRawAfter != value)
                {
                    _MicRawAfter = value;
                    OnPropertyChanged("MicRawAfter");
                }
            }
        }

        private int _SpkRawAfter;
        public int SpkRawAfter
        {
            get { return _SpkRawAfter; }
            set
            {
                if (_SpkRawAfter != value)
                {
                    _SpkRawAfter = value;
                    OnPropertyChanged("SpkRawAfter");

                    SpkEnergy_New = Math.Log10(value / 100.0 + 1.0);
                }
            }
        }

        double _MicNoAgcEnergy_New;
        public double MicNoAgcEnergy_New
        {
            get { return _MicNoAgcEnergy_New; }
            set
            {
                if (_MicNoAgcEnergy_New != value)
                {
                    _MicNoAgcEnergy_New = value;
                    OnPropertyChanged("MicNoAgcEnergy_New");
                }
            }
        }

        double _MicEnergy_New;
        public double MicEnergy_New
        {
            get { return _MicEnergy_New; }
            set
            {
                if (_MicEnergy_New != value)
                {
                    _MicEnergy_New = value;
                    OnPropertyChanged("MicEnergy_New");
                }
            }
        }

        double _SpkEnergy_New;
        public double SpkEnergy_New
        {
            get { return _SpkEnergy_New; }
            set
            {
                if (_SpkEnergy_New != value)
                {
                    _SpkEnergy_New = value;
                    OnPropertyChanged("SpkEnergy_New");
                }
            }
        }

        /// <summary>
        /// Resets per-run state, then asks the middleware to begin testing, with results delivered
        /// to ECTestResultCallback. It passes whatever speaker and mic are selected at that moment.
        /// </summary>
        public void Start()
        {
            IsCanceled = false;
            TestDoneMicAudioDevice = null;
            TestDoneSpeakerAudioDevice = null;            
            IsShowProgress = false; 
            IsRequestedCloseWindow = false;
            // Discarding the timers here means each run builds fresh countdown timers.
            DisposeTimes();

            EventHandlerHelper.RaiseEvent(OnAudioTestWizardOpened, this);
            // call UE start TEST EC
            ECMiddle.StartTestEC(ECTestResultCallback, SpeakerAudioDevice, MicAudioDevice);
            
        }

        /// <summary>
        /// Snapshots taken in SetWizardTestDevice. CancelWizardTestDevice writes them back, and
        /// SaveWizardResults falls back to the volume snapshots when a tested device has
        /// disappeared.
        /// </summary>
        private int restoredSpeakerVolume;
        private int restoredMicVolume;
        private bool restoredNoiseGate;
             
        private int restoredNoiseLevel;

        /// <summary>
        /// Snapshot of the echo-cancel setting. SaveWizardResults writes it back only when both
        /// tested devices still exist.
        /// </summary>
        private bool echoCancel;

        public bool IsRequestedCloseWindow { get; set; }

        /// <summary>
        /// Only requests the change. ECanTestStep updates when InfoCallback reports the new step.
        /// </summary>
        public void ChangeECTestStep(ECanTestStep step)
        {
            ECMiddle.ChangeTOECTestStep(step);          
        }
        

        public void PlayVoiceTesterFile()
        {
            // The test voice is chosen by the UI language's two-letter code, such as
            // HelloMelviNor_en.wav.
            string file = App.CurrentExecutingDirectory + @"\" + string.Format(VOICE_TESTER_FILE_NAME, Strings.Culture.TwoLetterISOLanguageName);

            ECMiddle.UpdateVoiceTesterFilePath(file);
            // Spec matching runs before SetAgc because SetAgc reads currentAudioDeviceSpec.
            DecideUseDeviceSpecTables();
            SetAgc();
            
            ChangeECTestStep(ECanTestStep.VOICE_TESTING);
        }

		public void RequestOpenAudioTestWizard(AudioDevice speakerAudioDevice, AudioDevice micAudioDevice)
        {
           
        }

        /// <summary>
        /// Only raises OnRequestedCancelTestWizard; the listeners carry out the cancel.
        /// </summary>
        public void RequestCancelTestWizard()
        {
            EventHandlerHelper.RaiseEvent(OnRequestedCancelTestWizard, this);
        }

        /// <summary>
        /// Applies the wizard's devices first; through the setters this can run OnSpeakerChanged
        /// and OnMicChanged. Then it snapshots the stored settings and applies the stored volumes
        /// to the devices.
        /// </summary>
        public void SetWizardTestDevice(AudioDevice speaker, AudioDevice mic)
        {
            SpeakerAudioDevice = speaker;
            MicAudioDevice = mic;
            restoredSpeakerVolume = Settings.Default.SpeakerVolume;
            restoredMicVolume = Settings.Default.MicrophoneVolume;
            restoredNoiseGate = Settings.Default.NoiseGate2;
            restoredNoiseLevel = Settings.Default.NoiseLevel2;

            echoCancel = Settings.Default.EchoCancel;

            if (IsSpeakerReady == true)
            {
                deviceControl.CurrentSpeakerAudioDevice = SpeakerAudioDevice.AudioDeviceData;
            }
            // Assigning through SpeakerVolume pushes the restored volume to the device when it
            // differs from the current value.
            SpeakerVolume = restoredSpeakerVolume;

            if (IsMicReady == true)
            {
                deviceControl.CurrentMicAudioDevice = MicAudioDevice.AudioDeviceData;
            }
            SetMicVolumeAndSetToDevice(Settings.Default.MicrophoneVolume);
        }

        void DecideUseDeviceSpecTables()
        {
            if (IsSpeakerReady && IsMicReady)
            {
                // Case-insensitive substring match: the first entry whose name appears in both the
                // mic name and the speaker name wins. For example, an entry "abc" matches a mic
                // "ABC Mic" together with a speaker "ABC Speaker". If nothing matches,
                // FirstOrDefault yields null.
                currentAudioDeviceSpec = AudioDeviceSpecList.FirstOrDefault(p => MicAudioDevice.AudioDeviceData.DeviceName.ToLower().Contains(p.DeviceName.ToLower()) &&
                                                                  SpeakerAudioDevice.AudioDeviceData.DeviceName.ToLower().Contains(p.DeviceName.ToLower()));
            }
            else
            {
                currentAudioDeviceSpec = null;
            }

        }



        /// <summary>
        /// A speaker change ends any adjusted voice test. The new speaker is applied to device
        /// control while the stored speaker volume is put back to its earlier value, and the method
        /// then reacts to the current step.
        /// </summary>
        void OnSpeakerChanged()
        {
            IsAdjutedVoiceTesting = false;
            if (IsSpeakerReady)
            {
                int speakerVolume = Settings.Default.SpeakerVolume;

                deviceControl.CurrentSpeakerAudioDevice = SpeakerAudioDevice.AudioDeviceData;

                Settings.Default.SpeakerVolume = speakerVolume;
                
                MasterSpeakerVolume = deviceControl.GetSpeakerVolume();
                MasterSpeakerMuted = deviceControl.GetSpeakerMute();
            }

            // During the voice tester, a speaker change moves the engine to VOICE_TEST_DONE.
            // During any step not listed, such as the mic tests, recording or playback, the whole
            // wizard is asked to cancel.
            switch (ECanTestStep)
            {
                case ECanTestStep.VOICE_TEST_DONE:
                    SetCurrentDeviceList();
                    break;
                case ECanTestStep.VOICE_TESTING:
                    ChangeECTestStep(ECanTestStep.VOICE_TEST_DONE);

                    SetCurrentDeviceList();

                    break;
                case ECanTestStep.None:
                case ECanTestStep.Done:
                    break;
                default:
                    RequestCancelTestWizard();
                    break;
            }
           
        }

        public void SetCurrentDeviceList()
        {
            // call UE SetDevice(speaker,mic)
            ECMiddle.SetDeviceList(SpeakerAudioDevice,  MicAudioDevice);
        }

        /// <summary>
        /// The order matters: spec matching first, then the AGC settings that read the spec, then
        /// the mic volume (whose analog-level push depends on the same spec), and only then the
        /// step change.
        /// </summary>
        public void StartMicTesting()
        {
            DecideUseDeviceSpecTables();
            SetAgc();                       
            SetMicVolume();
            ChangeECTestStep(ECanTestStep.MicTesting);

        }

        /// <summary>
        /// Set while StartTestMicAsync waits. A mic change that lands in AUDIO_TEST_SELECT during
        /// that 100 ms then does not start a second mic test.
        /// </summary>
        bool isChangingMic = false;
        void OnMicChanged()
        {
            if (IsMicReady == true)
            {
                deviceControl.CurrentMicAudioDevice = MicAudioDevice.AudioDeviceData;
                CurrentMicMuted = deviceControl.GetMicMute();
            }
            switch (ECanTestStep)
            {
                // From an active or finished mic test, the engine goes back to AUDIO_TEST_SELECT
                // and a fresh mic test starts 100 ms later through StartTestMicAsync.
                case ECanTestStep.MicTesting:
                case ECanTestStep.PlayRecordedDataDone:
                    ChangeECTestStep(ECanTestStep.AUDIO_TEST_SELECT);
                    SetCurrentDeviceList();
                    if (IsMicReady)
                    {
                        isChangingMic = true;
                        StartTestMicAsync();
                    }
                    break;
                case ECanTestStep.AUDIO_TEST_SELECT:
                    if (!isChangingMic)
                    {
                        SetCurrentDeviceList();
                        StartMicTesting();
                    }
                    break;
                case ECanTestStep.Recording:
                case ECanTestStep.PlayingRecordedData:
                    RequestCancelTestWizard();
                    break;
                case ECanTestStep.None:
                case ECanTestStep.VOICE_TESTING:
                case ECanTestStep.VOICE_TEST_DONE:
                case ECanTestStep.RecordDone:
                case ECanTestStep.Done:
                default:
                    break;
            }

            // Any mic change stops both timed tests; their sequences notice at their next check.
            IsNoiseTesting = false;
            IsAdjutedVoiceTesting = false;
        }

        /// <summary>
        /// Restores the snapshots into the live properties and settings, then saves. Setting
        /// IsCanceled stops any running timed test. The noise settings are copied from the
        /// properties after those are reassigned.
        /// </summary>
        public void CancelWizardTestDevice()
        {
            IsCanceled = true;
            NoiseGate = restoredNoiseGate;
            NoiseLevel = restoredNoiseLevel;
            Settings.Default.SpeakerVolume = restoredSpeakerVolume;
            Settings.Default.MicrophoneVolume = restoredMicVolume;
            Settings.Default.NoiseGate2 = NoiseGate;
            Settings.Default.NoiseLevel2 = NoiseLevel;

            SaveUserConfig();
        }

        /// <summary>
        /// Keeps the tested volumes only for devices that still exist, otherwise falls back to the
        /// snapshots, and always keeps the current noise gate and level. Example: if the tested mic
        /// was unplugged, restoredMicVolume is saved.
        /// </summary>
        public void SaveWizardResults()
        {
            if (DeviceModel.IsSpeakerExists(TestDoneSpeakerAudioDevice))
            {
                Settings.Default.SpeakerVolume = SpeakerVolume;
            }
            else
            {
                Settings.Default.SpeakerVolume = restoredSpeakerVolume;
            }

            if (DeviceModel.IsMicExists(TestDoneMicAudioDevice))
            {
                Settings.Default.MicrophoneVolume = MicVolume;
            }
            else
            {
                Settings.Default.MicrophoneVolume = restoredMicVolume;
            }
            
            if (DeviceModel.IsSpeakerExists(TestDoneSpeakerAudioDevice) && DeviceModel.IsMicExists(TestDoneMicAudioDevice))
            {
                Settings.Default.EchoCancel = echoCancel;
            }

            Settings.Default.NoiseGate2 = NoiseGate;
            Settings.Default.NoiseLevel2 = NoiseLevel;
            SaveUserConfig();
        }
        /// <summary>
        /// Starts the mic test 100 ms after OnMicChanged asked for AUDIO_TEST_SELECT, then clears
        /// isChangingMic.
        /// </summary>
        private async void StartTestMicAsync()
        {
            await Task.Delay(100);
            StartMicTesting();
            isChangingMic = false;
        }

        /// <summary>
        /// Hands the result to the thread pool, so the middleware's calling thread does not wait
        /// while it is processed.
        /// </summary>
        public async void ECTestResultCallback(ECanTestResut result, int delay, float noiseLevel)
        {
            await Task.Run(() =>
            {
                DoECTestResultCallbackProc(result, delay, noiseLevel);
            });
        }

        private void DoECTestResultCallbackProc(ECanTestResut result, int delay, float noiseLevel)
        {
        }

        void SaveUserConfig()
        {
            App.SaveSettings();
        }

        /// <summary>
        /// Restores the settings first, then ends the engine test and resets the step on the thread
        /// pool. After that it destroys the middleware and reports completion with true.
        /// ECanTestStep's setter uses Dispatcher.Invoke, so it can run inside Task.Run.
        /// </summary>
        public async void CancelTestAsync()
        {
            CancelWizardTestDevice();
            await Task.Run(() =>
            {
                if (ECMiddle != null)
                {
                    ECMiddle.ECEndTestEC();
                    ECanTestStep = ECanTestStep.None;
                }
            });

            ECMiddle.Destroy();
            EventHandlerHelper.RaiseEvent(OnAudioTestWizardDone, this, true);
        }

        /// <summary>
        /// Same teardown as CancelTestAsync but without restoring settings; the done event carries
        /// false.
        /// </summary>
        public async void EndTestAsync()
        {
            // call UE EndTestEC();
            await Task.Run(() =>
            {
                if (ECMiddle != null)
                {
                    ECMiddle.ECEndTestEC();
                    ECanTestStep = ECanTestStep.None;
                }
            });
            ECMiddle.Destroy();
            EventHandlerHelper.RaiseEvent(OnAudioTestWizardDone, this, false);
        }

        /// <summary>
        /// A close from the canceled state, or after a close request, skips teardown; any other
        /// close cancels in the same way as CancelTestAsync. Devices are cleared in both cases, but
        /// while the device lists are not empty the setters queue a pick of the first listed
        /// device, so these properties may not stay null.
        /// </summary>
        public async void CloseTestEC(ECTestStateViewModel stateVM)
        {
            if ((stateVM is ECTestStateCanceledViewModel) == true || IsRequestedCloseWindow)
            {

            }
            else
            {
                CancelWizardTestDevice();
                await Task.Run(() =>
                {
                    if (ECMiddle != null)
                    {
                        ECMiddle.ECEndTestEC();
                        ECanTestStep = ECanTestStep.None;
                    }
                });
                ECMiddle.Destroy();
                EventHandlerHelper.RaiseEvent(OnAudioTestWizardDone, this, true);
            }
            MicAudioDevice = null;
            SpeakerAudioDevice = null;
        }
        /// <summary>
        /// Processes the state on the thread pool and stores it in ecState. RaiseStateChanged is a
        /// separate path and is not called here.
        /// </summary>
        public async void StateCallback(ECanState state)
        {
            await Task.Run(() =>
            {
                this.DoStateCallbackProc(state);
            });
        }
        /// <summary>
        /// Called by the middleware with each reading. It runs on the thread pool, so the setters
        /// here raise PropertyChanged off the UI thread.
        /// </summary>
        public async void InfoCallback(float micEnergy, float speakerEnergy, float noagcMicEnergy, ECanTestStep step, int mic_raw_before, int mic_raw_after, int spk_raw_after)
        {
            await Task.Run(() =>
            {
                //初次造訪測試頁  或者 修改測試步驟時  才會觸發這邊
                if (step != MelviNor.Client.ECManaged.ECanTestStep.None
                    && ECanTestStep != step)
                { 
                    ECanTestStep = step;
                }
                
                MicEnergy = micEnergy;
                SpkEnergy = speakerEnergy;
                MicNoAgcEnergy = noagcMicEnergy;
                
                // The three raw values feed the log-scaled *_New properties through their setters.
                MicRawBefore = mic_raw_before;
                MicRawAfter = mic_raw_after;
                SpkRawAfter = spk_raw_after;

                // Sampling depends on MicNoAgcEnergy being set just above, which refreshes
                // micNoAgcEnergyDB.
                if (IsCollectingNoiseDB == true)
                {
                    Console.WriteLine("{0}", micNoAgcEnergyDB);
                    PutNoiseDB(micNoAgcEnergyDB);
                }
                
            });
        }
        void DoStateCallbackProc(ECanState state)
        {
            switch (state)
            {
                case ECanState.Good:
                    break;
                case ECanState.NoSignal_Okay:
                    break;
                case ECanState.NoInput_Echo:
                    break;
                case ECanState.NoSignalInput_NoSignalOutputEchoback:
                    break;
                default:
                    break;
            }
            ecState = state;
        }

        public event EventHandler<ECStateChangedEventArgs> OnStateChanged;
        /// <summary>
        /// Casts the object to ECanState; a boxed value of any other type throws
        /// InvalidCastException.
        /// </summary>
        public void RaiseStateChanged(object state)
        {
            if (OnStateChanged != null)
            {
                OnStateChanged(this, new ECStateChangedEventArgs() { ECState = (ECanState)state });
            }
        }

        public void SetAgc(bool noiseGate, int noiselimitlevel)
        {
        }


        /// <summary>
        /// Builds the engine's AGC, high-pass and noise-suppression settings, from the device spec
        /// table when the auto setting is on or from the user's manual settings otherwise. Both
        /// paths use analog limits of 0 to 255, a target of 3 dBFS, and the stored NoiseLevel2
        /// rather than the NoiseLevel property.
        /// </summary>
        public void SetAgc()
        {
            int tmpNoiseLevel = Settings.Default.NoiseLevel2;

            AgcMode mode = AgcMode.kAdaptiveDigital;
            bool insEnable = false; //old:InsEnable  new:NoiseFilterType
            bool ns = false; //new:NoiseFilterType

            if (Settings.Default.IsDeviceAutoSetting)
            {
                // Uses the matched spec if there is one, otherwise the entry named
                // VoiceControlModel.DefualtDeviceName.
                AudioDeviceSpec spec = currentAudioDeviceSpec ?? AudioDeviceSpecList.FirstOrDefault(p => p.DeviceName == VoiceControlModel.DefualtDeviceName);

                if (spec.MicAnalogLevelControl)
                {
                    mode = AgcMode.kAdaptiveAnalog;
                }

                // The filter type chooses between two noise filters: InsEnable turns on the noise
                // limiter passed to SetAgc, and NsEnable turns on noise suppression through SetNS.
                if (spec.NoiseFilterType == NoiseFilterType.InsEnable)
                {
                    insEnable = true;
                }

                if (spec.NoiseFilterType == NoiseFilterType.NsEnable)
                {
                    ns = true;
                }


                ECMiddle.SetAgc(
                    spec.MicAgcValue, //hp, agc, compensation
                    analog_level_limits_from: 0,
                    analog_level_limits_to: 255,
                    mode: mode,
                    target_level_dbfs: 3,
                    speakerAgc: spec.SpeakerAgcValue,
                    noiselimitter: insEnable,
                    noiselimitlevel: tmpNoiseLevel
                );

                

                // HP Filter Setting
                ECMiddle.SetHP(spec.MicHP);

                // In the auto path, the spec's NSLevel goes to the engine unchanged.
                ECMiddle.SetNS(ns, spec.NSLevel);
            }
            else //customize
            {
                if (Settings.Default.MicAnalogLevelControl)
                {
                    mode = AgcMode.kAdaptiveAnalog;
                }

                // The stored filter type is compared with the enum names by name, ignoring case.
                if (Settings.Default.NoiseFilterType.ToString().ToLower() == NoiseFilterType.InsEnable.ToString().ToLower())
                {
                    insEnable = true;
                }

                if (Settings.Default.NoiseFilterType.ToString().ToLower() == NoiseFilterType.NsEnable.ToString().ToLower())
                {
                    ns = true;
                }

                // In the custom path, AdjustMicLevel is the first SetAgc argument, and the
                // high-pass filter set next is on when either AdjustMicLevel or noise suppression
                // is set.
                ECMiddle.SetAgc(
                    Settings.Default.AdjustMicLevel, //hp, agc, compensation
                    analog_level_limits_from: 0,
                    analog_level_limits_to: 255,
                    mode: mode,
                    target_level_dbfs: 3,
                    speakerAgc: Settings.Default.SpeakerAgc,
                    noiselimitter: insEnable,
                    noiselimitlevel: tmpNoiseLevel
                );

                

                // HP Filter Setting
                ECMiddle.SetHP(Settings.Default.AdjustMicLevel | ns);

                // The stored suppression level is converted by
                // VoiceControlModel.TransformNoiceSuppressionLevel before it reaches the engine.
                ECMiddle.SetNS(ns, VoiceControlModel.TransformNoiceSuppressionLevel(Settings.Default.CurrentNS));
            }
        }

        /// <summary>
        /// Unhooks every event subscribed in the constructor and in UpdateDeviceModel and stops the
        /// timers before releasing the middleware. Once ECMiddle is null, a repeat call ends at the
        /// early return.
        /// </summary>
        public void Dispose()
        {
            deviceControl.OnSpeakerVolumeChanged -= deviceControl_OnSpeakerVolumeChanged;
            deviceControl.OnSpeakerMuteChanged -= deviceControl_OnSpeakerMuteChanged;
            deviceControl.OnPlaybackVolumeChanged -= deviceControl_OnPlaybackVolumeChanged;
            deviceControl.OnMicVolumeChanged -= deviceControl_OnMicVolumeChanged;
            deviceControl.OnMicMuteChanged -= deviceControl_OnMicMuteChanged;

            if (DeviceModel != null)
            {
                DeviceModel.PropertyChanged -= DeviceModel_PropertyChanged;
            }

            DisposeTimes();

            if (ECMiddle == null)
            {
                return;
            }            
            ECMiddle.Destroy();
            repository = null;
            ECMiddle = null;
            base.Dispose();
        }

        /// <summary>
        /// Stops, unhooks and nulls each countdown timer, so the next Start*Timer call builds a new
        /// one. Timers that were never created are passed over.
        /// </summary>
        private void DisposeTimes()
        {
            if (noiseCheckerTimer != null)
            {
                noiseCheckerTimer.Stop();
                noiseCheckerTimer.Tick -= noiseCheckerTimer_Tick;
                noiseCheckerTimer = null;
            }

            if (voiceRecordTimer != null)
            {
                voiceRecordTimer.Stop();
                voiceRecordTimer.Tick -= voiceRecordTimer_Tick;
                voiceRecordTimer = null;
            }

            if (voicePlayTimer != null)
            {
                voicePlayTimer.Stop();
                voicePlayTimer.Tick -= voicePlayTimer_Tick;
                voicePlayTimer = null;
            }
        }
    }
}
