/*
 * Connects a VideoControlModel, which owns the video information window and the video log model,
 * with the VoiceControlModel. The constructor subscribes to window and model events in both
 * directions: requests from the window, such as encoder CPU values, background masking, audio
 * filters and drawing frequency, are forwarded to the voice model, and drawing statistics from the
 * voice model are pushed back to the window. The public setters only forward values into
 * VideoControlModel or its VideoLogModel. Dispose removes the handlers and nulls both references,
 * after which the setters that use null-conditional access do nothing.
 */
using System;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.VoicemeetingManaged;
using VideoInformation;

namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    class VideoInformationModel
    {
        #region Class Members

        /// <summary>
        /// Created here from the application settings, so this class owns it and its window.
        /// </summary>
        private VideoControlModel VideoControlModel;
        private VoiceControlModel _voiceControlModel;

        #endregion Class Members


        #region Constructors

        public VideoInformationModel(VoiceControlModel voiceControlModel)
        {
            VideoControlModel = new VideoControlModel(Properties.Settings.Default);
            VideoControlModel.VideoInformationWindow.Closing += linphoneInformationWindow_Closing;
            VideoControlModel.UpdateDrawingFrequencyEvent += VideoControlModel_UpdateDrawingFrequencyEvent;
            _voiceControlModel = voiceControlModel;
            _voiceControlModel.ActuallyDrawnVideoFrequencyEvent += _voiceControlModel_ActuallyDrawnVideoFrequencyEvent;
            VideoControlModel.ApplyVP8EncodeParametersEvent += VideoControlModel_ApplyVP8EncodeParametersEvent;
            // The window's Closing is intercepted by linphoneInformationWindow_Closing, which
            // hides the window instead.
            VideoControlModel.VideoInformationWindow.Loaded += VideoInformationWindow_Loaded;
            VideoControlModel.ApplyBgMaskingParameterEvent += VideoControlModel_ApplyBgMaskingParameterEvent;
            VideoControlModel.ShowVideoInformationChanged += VideoControlModel_ShowVideoInformationChanged;
            VideoControlModel.ApplyAudioFilterSettingsEvent += VideoControlModel_ApplyAudioFilterSettingsEvent;
            VideoControlModel.ResetAudioFilterSettingsEvent += VideoControlModel_ResetAudioFilterSettingsEvent;
        }

        /// <summary>
        /// Re-applies the voice model's own audio filter settings, discarding values tried on the
        /// debug page.
        /// </summary>
        private void VideoControlModel_ResetAudioFilterSettingsEvent(object sender, EventArgs e)
        {
            _voiceControlModel?.SetLinphoneAudioFilterSettings();
        }

        private void VideoControlModel_ApplyAudioFilterSettingsEvent(object sender, AudioFilterSettings e)
        {
            // The window's settings are turned into an AudioDeviceSpec before being applied
            // through the debug-page path.
            _voiceControlModel?.SetLinphoneAudioFilterSettingsForDebugPage(AudioDeviceSpec.Create(e));
        }

        public void SetAppliedAudioSettings(AudioFilterSettings settings)
        {
            VideoControlModel?.SetAppliedAudioSettings(settings);
        }

        private void VideoControlModel_ApplyBgMaskingParameterEvent(object sender, VideoControlModel.ApplyBgMaskingParameterEventArgs e)
        {
            // The enable flag and mask selection come from user settings; only the two thresholds
            // come from the window's event.
            _voiceControlModel?.ApplyBgMaskingParams(
                Properties.Settings.Default.BackgroudMaskEnable,
                e.ThresholdForCam,
                e.ThresholdForMask,
                MaskBackgroundModel.GetSelectedMaskInUserConfig(false),
                TOVMLinphoneCoreType.LINPHONECORE_TYPE_INVALID);
        }

        private void VideoControlModel_ShowVideoInformationChanged(object sender, bool e)
        {
            if (_voiceControlModel == null) return;
            // Skips silently when either the voice model or its repository is missing, so the flag
            // is simply not stored.
            if (_voiceControlModel.Repository == null) return;

            _voiceControlModel.Repository.IsShowVideoInformation = e;
        }
        /// <summary>
        /// Pushes the voice model's current VP8 CPU-used values each time the window loads, so it
        /// opens showing the values in effect.
        /// </summary>
        private void VideoInformationWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // this will be applied when user open videoinfo window
            VideoControlModel?.SetVP8EncCpuUseds(_voiceControlModel.VP8EncCpuUseds);
        }

        private void VideoControlModel_ApplyVP8EncodeParametersEvent(object sender, VideoControlModel.ApplyVP8EncodeParametersEventArgs e)
        {
            App.logger.InfoFormat("[VideoControlModel_ApplyVP8EncodeParametersEvent] {0}", e.CpuUseds);
            _voiceControlModel?.ApplyVP8EncParams(e.CpuUseds);
        }

        public void SetVP8EncCpuUseds(string cpuUseds)
        {
            VideoControlModel?.SetVP8EncCpuUseds(cpuUseds);
        }
        #endregion Constructors


        #region Methods

        private void linphoneInformationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the same window instance alive and only hides it, so
            // ShowLinphoneInformation can make it visible again.
            e.Cancel = true;
            VideoControlModel?.SetInformationWindowVisibility(System.Windows.Visibility.Hidden);
        }
        private void VideoControlModel_UpdateDrawingFrequencyEvent(VideoControlModel.DrawingFrequencyEventArgs e)
        {
            if (_voiceControlModel == null)
            {
                return;
            }

            int drawingFrequency = e.DrawingFrequency;

            _voiceControlModel.UpdateDrawingVideoPanelFrequency(drawingFrequency);
        }

        /// <summary>
        /// Statistics flow back from the voice model to the window: drawn count, elapsed time and
        /// total drawing time.
        /// </summary>
        private void _voiceControlModel_ActuallyDrawnVideoFrequencyEvent(VoiceControlModel.ActuallyDrawnVideoFrequencyEventArgs e)
        {
            VideoControlModel?.SetActuallyDrawnVideoFrequency(e.ActuallyDrawnCount, e.ActuallyDrawnElapsed, e.ActuallyDrawnTotalDrawingTime);
        }

        public void ShowLinphoneInformation()
        {
            VideoControlModel?.SetInformationWindowVisibility(System.Windows.Visibility.Visible);
        }

        public void CloseLinphoneInformation()
        {
            if (VideoControlModel == null)
            {
                return;
            }

            // Collapses the window before closing it; a missing window reference stops after the
            // visibility change.
            VideoControlModel.SetInformationWindowVisibility(System.Windows.Visibility.Collapsed);

            if (VideoControlModel.VideoInformationWindow == null)
            {
                return;
            }

            VideoControlModel.VideoInformationWindow.Close();
        }

        public void VideoStatisticsLogStart()
        {
            VideoControlModel?.VideoLogModel?.VideoStatisticsLogStart();
        }

        public void VideoStatisticsLogStop()
        {
            VideoControlModel?.VideoLogModel?.DisposeInformationTimers();
        }

        /// <summary>
        /// Removes exactly the handlers the constructor added and then drops both references. It
        /// dereferences them without null checks, so it must run once, while both are still set.
        /// </summary>
        public void Dispose()
        {
            VideoControlModel.VideoInformationWindow.Closing -= linphoneInformationWindow_Closing;
            VideoControlModel.VideoInformationWindow.Loaded -= VideoInformationWindow_Loaded;
            VideoControlModel.ShowVideoInformationChanged -= VideoControlModel_ShowVideoInformationChanged;
            VideoControlModel.UpdateDrawingFrequencyEvent -= VideoControlModel_UpdateDrawingFrequencyEvent;
            _voiceControlModel.ActuallyDrawnVideoFrequencyEvent -= _voiceControlModel_ActuallyDrawnVideoFrequencyEvent;
            VideoControlModel.ApplyVP8EncodeParametersEvent -= VideoControlModel_ApplyVP8EncodeParametersEvent;
            VideoControlModel.ApplyBgMaskingParameterEvent -= VideoControlModel_ApplyBgMaskingParameterEvent;
            VideoControlModel.ApplyAudioFilterSettingsEvent -= VideoControlModel_ApplyAudioFilterSettingsEvent;
            VideoControlModel.ResetAudioFilterSettingsEvent -= VideoControlModel_ResetAudioFilterSettingsEvent;

            _voiceControlModel = null;
            // The log model reference is cleared before VideoControlModel itself, so later
            // null-conditional calls through either one become no-ops.
            VideoControlModel.VideoLogModel = null;
            VideoControlModel = null;
        }

        public void SetMaxVideoCount(int maxVideoCount)
        {
            VideoControlModel?.VideoLogModel?.SetMaxVideoCount(maxVideoCount);
        }

        public void SetSubVideoCount(int subVideoCount)
        {
            VideoControlModel?.SetSubVideoCount(subVideoCount);
        }

        public void SetVideoImageVisibility(System.Collections.ObjectModel.ObservableCollection<VideoViewModel> videoList, SelfViewStatus selfviewStatus)
        {
            // Collects each view model's ImageVisibility in list order.
            System.Collections.Generic.List<System.Windows.Visibility> list = new System.Collections.Generic.List<System.Windows.Visibility>();

            foreach (Application.ViewModel.VideoViewModel vvm in videoList)
            {
                list.Add(vvm.ImageVisibility);
            }

            // With a large self view the last entry is dropped: four view models give three
            // entries. The list must be non-empty in that case, or RemoveAt(-1) throws.
            if (selfviewStatus == SelfViewStatus.Large)
            {
                list.RemoveAt(list.Count - 1);
            }

            VideoControlModel?.VideoLogModel?.SetImageVisibilityList(list);
        }

        public void SetVideoPanelStatus(VoicePanelStatusType status)
        {
            // Only vStarted counts as visible; every other panel status sends false.
            bool isVisible = false;
            if (status == VoicePanelStatusType.vStarted)
            {
                isVisible = true;
            }

            VideoControlModel?.SetVideoPanelStatus(isVisible);
        }

        public void SetVideoCountFromServer(int count)
        {
            VideoControlModel?.VideoLogModel?.SetVideoCountFromServer(count);
        }

        public void SetImageStopped(int videoIndex, string message)
        {
            VideoControlModel?.VideoLogModel?.SetImageStopped(videoIndex, message);
        }

        public void SetConnectionLocation(MainConnectionLocation location)
        {
            // The enum value is passed on as its name string.
            VideoControlModel?.VideoLogModel?.SetConnectionLocation(location.ToString());
        }

        public void SetTunnelInfo(string uri, string port, bool useProxy)
        {
            VideoControlModel?.VideoLogModel?.SetTunnelInfo(uri, port, useProxy);
        }

        public void SetProxyInfo(string uri, string port)
        {
            VideoControlModel?.VideoLogModel?.SetProxyInfo(uri, port);
        }

        public void SetAsteriskInfo(string uri)
        {
            VideoControlModel?.VideoLogModel?.SetAsteriskInfo(uri);
        }

        public void SetDrawingFrequency(int frequency)
        {
            VideoControlModel?.SetDrawingFrequency(frequency);
        }
        #endregion Methods

    }
}
