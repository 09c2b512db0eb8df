using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows;

namespace VideoInformation
{
    /// <summary>
    /// Owns the video information window and its view model. What the user applies in the window
    /// goes out through the events; what the program reports comes in through the Set methods.
    /// </summary>
    public class VideoControlModel
    {
        public class DrawingFrequencyEventArgs : EventArgs
        {
            public DrawingFrequencyEventArgs(int drawingFrequency)
            {
                DrawingFrequency = drawingFrequency;
            }

            public int DrawingFrequency { get; private set; }
        }

        public class ApplyVP8EncodeParametersEventArgs : EventArgs
        {
            public ApplyVP8EncodeParametersEventArgs(string cpuUseds)
            {
                CpuUseds = cpuUseds;
            }

            /// <summary>
            /// "high,middle,low" cpu-used values of the VP8 encoder.
            /// </summary>
            public string CpuUseds { get; private set; }
        }

        public class ApplyBgMaskingParameterEventArgs : EventArgs
        {
            public ApplyBgMaskingParameterEventArgs(float thresholdForCam, float thresholdForMask)
            {
                ThresholdForCam = thresholdForCam;
                ThresholdForMask = thresholdForMask;
            }

            public float ThresholdForCam { get; private set; }
            public float ThresholdForMask { get; private set; }
        }

        public delegate void DrawingFrequencyEventHandler(DrawingFrequencyEventArgs e);

        public event DrawingFrequencyEventHandler UpdateDrawingFrequencyEvent;
        public event EventHandler<ApplyVP8EncodeParametersEventArgs> ApplyVP8EncodeParametersEvent;
        public event EventHandler<ApplyBgMaskingParameterEventArgs> ApplyBgMaskingParameterEvent;
        public event EventHandler<bool> ShowVideoInformationChanged;
        public event EventHandler<AudioFilterSettings> ApplyAudioFilterSettingsEvent;
        public event EventHandler ResetAudioFilterSettingsEvent;

        private readonly VideoInformationWindowViewModel viewModel;

        /// <summary>
        /// settings is the program's settings; its ShowVideoInformation value is the window's
        /// starting state.
        /// </summary>
        public VideoControlModel(ApplicationSettingsBase settings)
        {
            viewModel = new VideoInformationWindowViewModel();
            viewModel.SetControl(this);
            viewModel.ShowVideoInformation = (bool)settings["ShowVideoInformation"];
            viewModel.PropertyChanged += ViewModel_PropertyChanged;

            VideoInformationWindow = new VideoInformationWindow();
            VideoInformationWindow.DataContext = viewModel;
            VideoLogModel = new VideoLogModel(viewModel);
        }

        public VideoInformationWindow VideoInformationWindow { get; private set; }

        public VideoLogModel VideoLogModel { get; set; }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowVideoInformation")
            {
                ShowVideoInformationChanged?.Invoke(this, viewModel.ShowVideoInformation);
            }
        }

        #region From the view model

        public void UpdateDrawingFrequency(int drawingFrequency)
        {
            UpdateDrawingFrequencyEvent?.Invoke(new DrawingFrequencyEventArgs(drawingFrequency));
        }

        public void ApplyVP8EncodeParameters(string cpuUseds)
        {
            ApplyVP8EncodeParametersEvent?.Invoke(this, new ApplyVP8EncodeParametersEventArgs(cpuUseds));
        }

        public void ApplyBgMaskingParameters(float thresholdForCam, float thresholdForMask, string rgbColor)
        {
            ApplyBgMaskingParameterEvent?.Invoke(this, new ApplyBgMaskingParameterEventArgs(thresholdForCam, thresholdForMask));
        }

        public void ApplyAudioFilterSettings(AudioFilterSettings settings)
        {
            ApplyAudioFilterSettingsEvent?.Invoke(this, settings);
        }

        public void ResetAudioFilterSettings()
        {
            ResetAudioFilterSettingsEvent?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region From the program

        /// <summary>
        /// Visible shows the window; any other value hides it. The hide is queued on the window's
        /// dispatcher, because this is also called from the window's Closing handler, where WPF
        /// refuses a change of visibility.
        /// </summary>
        public void SetInformationWindowVisibility(Visibility visibility)
        {
            viewModel.InformationWindowVisibility = visibility;
            if (visibility == Visibility.Visible)
            {
                VideoInformationWindow.Show();
                VideoInformationWindow.Activate();
            }
            else
            {
                VideoInformationWindow.Dispatcher.BeginInvoke(new Action(VideoInformationWindow.Hide));
            }
        }

        public void SetAppliedAudioSettings(AudioFilterSettings settings)
        {
            viewModel.AudioFilterSettings = settings;
        }

        public void SetVP8EncCpuUseds(string cpuUseds)
        {
            viewModel.LoadVP8EncParameters(cpuUseds);
        }

        public void SetActuallyDrawnVideoFrequency(int actuallyDrawnCount, float actuallyDrawnElapsed, float actuallyDrawnTotalDrawingTime)
        {
            viewModel.ActuallyDrawnCount = actuallyDrawnCount;
            viewModel.SetActuallyDrawnElapsed(actuallyDrawnElapsed);
            viewModel.SetActuallyDrawingTime(actuallyDrawnTotalDrawingTime);
        }

        public void SetSubVideoCount(int subVideoCount)
        {
            viewModel.SubVideoCount = subVideoCount;
        }

        /// <summary>
        /// The window's figures refresh while the video panel runs and the window is shown.
        /// </summary>
        public void SetVideoPanelStatus(bool isVisible)
        {
            viewModel.VideoStarted = isVisible;
        }

        public void SetDrawingFrequency(int drawingFrequency)
        {
            viewModel.DrawingFrequency = drawingFrequency;
        }

        #endregion
    }
}
