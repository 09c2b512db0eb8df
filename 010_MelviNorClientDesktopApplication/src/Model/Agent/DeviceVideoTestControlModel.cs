using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.MultimediaDeviceControl;
using MelviNor.Client.UIFramework;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    /// <summary>
    /// The camera preview of the device settings window: the voice engine's video device test
    /// (its own engine core, apart from the conference's) shows the chosen camera with the
    /// chosen background mask, or the profile picture in its place, and stops while the camera is
    /// off or the conference needs the camera.
    /// </summary>
    public class DeviceVideoTestControlModel : ModelBase
    {
        private const TOVMLinphoneCoreType TEST_CORE = TOVMLinphoneCoreType.TOVM_LINPHONE_CORE_TYPE_VDTEST;

        private readonly VoiceMeeting voiceMeeting;
        private readonly VoiceMeeting.TOVDTStateCallback stateCallback;
        private readonly VoiceMeeting.TOVDTCommonEventCallback commonEventCallback;
        private readonly VideoModel previewVideoModel = new VideoModel(VideoModelType.VideoTest);
        private VDTSettingArgs settings;
        private bool isCreated;
        private VDTStatus status = VDTStatus.None;
        private readonly DispatcherTimer previewTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(66) };
        private int previewVersion;
        private WriteableBitmap previewImage;

        /// <summary>
        /// A camera error to show to the user.
        /// </summary>
        public event EventHandler<string> LinphoneErrorMessageNotification;

        public DeviceVideoTestControlModel(IRepository repository, bool isGuest)
        {
            Repository = repository;
            IsGuest = isGuest;
            voiceMeeting = VoiceMeeting.GetInstance(App.logger);
            stateCallback = VideoDeviceTest_StateChanged;
            commonEventCallback = VideoDeviceTest_CommonEvent;
            previewTimer.Tick += PreviewTimer_Tick;
        }

        public IRepository Repository { get; private set; }

        /// <summary>
        /// A guest has no profile picture to show.
        /// </summary>
        public bool IsGuest { get; private set; }

        public VDTStatus Status
        {
            get { return status; }
            private set { SetProperty(ref status, value); }
        }

        /// <summary>
        /// The camera's picture as the test draws it; null while the test is stopped.
        /// </summary>
        public WriteableBitmap PreviewImage
        {
            get { return previewImage; }
            private set { SetProperty(ref previewImage, value); }
        }

        /// <summary>
        /// Creates the test and shows the preview with the given settings.
        /// </summary>
        public void Start(VDTSettingArgs args)
        {
            if (!isCreated)
            {
                Status = VDTStatus.Starting;
                if (voiceMeeting.TOCreateDevTest(stateCallback, commonEventCallback) != 0)
                {
                    App.logger.Error("The video device test could not be created");
                    Status = VDTStatus.None;
                    return;
                }
                voiceMeeting.SetVideoWindowHandle(IntPtr.Zero, previewVideoModel.DataPtr, TEST_CORE);
                isCreated = true;
                previewTimer.Start();
            }
            Apply(args);
        }

        /// <summary>
        /// Another camera was chosen.
        /// </summary>
        public void ChangeDevice(VDTSettingArgs args)
        {
            Apply(args);
        }

        /// <summary>
        /// The camera came back from the conference or a share: the preview takes it again.
        /// </summary>
        public void ResetVideoDevice(VDTSettingArgs args)
        {
            SetEnableDevTest(false);
            Apply(args);
        }

        public void BgMaskOnChecked(VDTSettingArgs args)
        {
            settings = args;
            ApplyBgMask();
        }

        public void CamOffChecked(VDTSettingArgs args)
        {
            settings = args;
            SetEnableDevTest(true);
        }

        public void ProfilePictureOnChecked(VDTSettingArgs args)
        {
            Apply(args);
        }

        /// <summary>
        /// Runs (when the camera is not off) or stops the preview.
        /// </summary>
        public void SetEnableDevTest(bool enable)
        {
            if (!isCreated)
            {
                return;
            }

            bool run = enable && (settings == null || !settings.CamOffChecked);
            Status = run ? VDTStatus.Starting : VDTStatus.Stopping;
            voiceMeeting.TOEnableDevTest(run);
            if (!run)
            {
                PreviewImage = null;
            }
        }

        private void Apply(VDTSettingArgs args)
        {
            settings = args;
            if (!isCreated)
            {
                return;
            }

            if (args.ProfilePictureOnChecked && !IsGuest)
            {
                VoiceControlModel.SendProfilePictureAsCamera(Repository, TEST_CORE);
            }
            else
            {
                voiceMeeting.SetVideoDevice(args.CurrentCam ?? VideoDevice.EMPTY, TEST_CORE);
            }
            ApplyBgMask();
            SetEnableDevTest(true);
        }

        private void ApplyBgMask()
        {
            if (settings == null || !isCreated)
            {
                return;
            }
            MaskBackgroundModel.ApplyBgMaskingParams(settings.BGMaskChecked, App.BgThresholdForCam, App.BgThresholdForMask,
                                                     MaskBackgroundModel.GetSelectedMaskInUserConfig(true), TEST_CORE);
        }

        /// <summary>
        /// Copies a new frame of the test into the preview (Bgr24, as the engine writes it).
        /// </summary>
        private void PreviewTimer_Tick(object sender, EventArgs e)
        {
            int version = 0, width = 0, height = 0;
            if (!previewVideoModel.CopyImageHeader(ref version, ref width, ref height) || version == previewVersion)
            {
                return;
            }
            previewVersion = version;
            var image = PreviewImage;
            if (image == null || image.PixelWidth != width || image.PixelHeight != height)
            {
                image = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
            }
            image.Lock();
            previewVideoModel.CopyImageData(width, height, image.BackBuffer);
            image.AddDirtyRect(new Int32Rect(0, 0, width, height));
            image.Unlock();
            PreviewImage = image;
        }

        private void VideoDeviceTest_StateChanged(TOVDTState state)
        {
            switch (state)
            {
                case TOVDTState.TOVDT_STATE_STARTED:
                    Status = VDTStatus.Started;
                    break;
                case TOVDTState.TOVDT_STATE_CREATED:
                    Status = VDTStatus.Stopped;
                    break;
                default:
                    Status = VDTStatus.None;
                    break;
            }
        }

        private void VideoDeviceTest_CommonEvent(VoiceMeetingCommonEvent commonEvent)
        {
            if (VoiceDeviceProviderStatusCode.FromCommonEvent(commonEvent) != null)
            {
                LinphoneErrorMessageNotification?.Invoke(this, VoiceDeviceProviderStatusCode.MessageOf(commonEvent));
            }
        }

        protected override void OnDispose()
        {
            previewTimer.Stop();
            if (isCreated)
            {
                voiceMeeting.TOEnableDevTest(false);
                voiceMeeting.TODestroyDevTest();
                isCreated = false;
            }
            previewVideoModel.Dispose();
            base.OnDispose();
        }
    }
}
