/*
 * Shows the video-conference panel of a voice session in its own window, beside an owner window
 * whose DataContext supplies the main and settings view models. A packed mode value holds a
 * window-placement kind in its high nibble and a self-view size in its low nibble. Mouse, button,
 * size and visibility handlers rewrite that value, and AbsLocateWindow reads it to set the window
 * state and pass the usable image size to the video model. A normal close only hides the window;
 * UserClose sets a flag so that a real close happens, and the video models are disposed after it.
 * Loaded attaches handlers that Unloaded detaches, and two PropertyChanged lambdas stop the
 * settings panel from being opened in both this window and the main window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using MelviNor.Client.UIFramework.Utilities;
using log4net;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.Model.Agent;
using System.Windows.Data;
using System.Windows.Media;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.View
{
    public partial class VideoConferenceView : MelviNor.Client.UIFramework.View.Controls.TOWindow
    {
        /// <summary>
        /// High nibble is the placement (0x10 normal, 0x20 bai, 0x30 max, 0x40 free) and low nibble
        /// is the self-view size (0 small, 1 large, 2 nodisp), so bit masks can swap one part and
        /// keep the other: maxlarge 0x31 &amp; 0xF0 gives 0x30, and | 0x2 gives 0x32, maxnodisp.
        /// </summary>
        enum VC_mode{ normalsmall=0x10, baismall=0x20, maxsmall=0x30, freesmall=0x40,
            normallarge=0x11, bailarge=0x21, maxlarge=0x31, freelarge=0x41,
            normalnodisp=0x12, bainodisp=0x22, maxnodisp=0x32, freenodisp=0x42};

        /// <summary>
        /// The as-cast yields null when the DataContext is of another type; ImageView_SizeChanged
        /// and OnClosed check for that, while the other handlers use the result directly.
        /// </summary>
        VoiceControlViewModel VoiceVM
        {
            get
            {
                return this.DataContext as VoiceControlViewModel;
            }
        }

        /// <summary>
        /// Resolved on every access from the owner window's DataContext, so it follows any later
        /// change of that DataContext.
        /// </summary>
        MainWindowViewModel MainWindowVM
        {
            get
            {
                return this.ownerWindow.DataContext as MainWindowViewModel;
            }
        }

        /// <summary>
        /// Goes through MainWindowVM, so it depends on the owner window's DataContext as well.
        /// </summary>
        SettingViewModel SettingVM
        {
            get
            {
                return MainWindowVM.SettingViewModel;
            }
        }

        /// <summary>
        /// Captured from the owner window on every render.
        /// </summary>
        WindowState ownerWindowState;
        private System.Windows.Window ownerWindow;
        /// <summary>
        /// Saved in OnClosing and restored when the window is shown again, so hiding and showing
        /// the window keeps its maximized or normal state.
        /// </summary>
        WindowState prevWindowState = WindowState.Normal;
        /// <summary>
        /// Current placement and self-view combination; AbsLocateWindow reads it to decide how to
        /// lay out the window.
        /// </summary>
        VC_mode mode = VC_mode.normalsmall;

        /// <summary>
        /// Set only by UserClose; while false, OnClosing cancels the close and hides the window.
        /// </summary>
        bool forceclose = false;
        const double normalWidth = 80.0;
        const double normalHeight = 60.0;
        /// <summary>
        /// Subtracted from both image-view dimensions before the size is passed to the video model.
        /// </summary>
        const double VIEW_MARGIN = 5;
        /// <summary>
        /// Window handle, fetched lazily on the first MoveThisWindow call and reused after that.
        /// </summary>
        private IntPtr _hwnd = IntPtr.Zero;
        /// <summary>
        /// Compared with the Name of the clicked element in OnMouseLeftButtonDown.
        /// </summary>
        private string VideoImageListControlName= "ContentControlVideoImageList";

        /// <summary>
        /// The owner must be non-null, because its Icon is read right after InitializeComponent.
        /// </summary>
        public VideoConferenceView(System.Windows.Window owner)
        {
            ownerWindow = owner;
            InitializeComponent();
            this.Icon = ownerWindow.Icon;
            this.Title = MelviNor.Client.Desktop.Application.Resources.Strings.VOICEMEETING;
            this.Loaded += VideoConferenceView_Loaded;
            this.Unloaded += VideoConferenceView_Unloaded;
            this.SizeChanged += VideoConferenceView_SizeChanged;
        }

        /// <summary>
        /// Detaches Loaded too, so a window that has been unloaded does not attach its handlers
        /// again.
        /// </summary>
        private void VideoConferenceView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= VideoConferenceView_Loaded;
            this.Unloaded -= VideoConferenceView_Unloaded;
            this.IsVisibleChanged -= VideoConferenceView_IsVisibleChanged;
            this.VoiceVM.LayoutChangeButtonViewModel.PropertyChanged -= LayoutChangeButtonViewModel_PropertyChanged;
            this.SizeChanged -= VideoConferenceView_SizeChanged;
        }

        /// <summary>
        /// The binding takes SettingVM as it is at load time, so the settings view is bound to that
        /// instance.
        /// </summary>
        private void VideoConferenceView_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsVisibleChanged += VideoConferenceView_IsVisibleChanged;
            this.VoiceVM.LayoutChangeButtonViewModel.PropertyChanged += LayoutChangeButtonViewModel_PropertyChanged;
            var binding = new Binding();
            binding.Source = this.SettingVM;
            this.SettingView.SetBinding(SettingView.DataContextProperty, binding);
            // Opening the settings panel here closes the main window's panel; closing it here
            // changes nothing.
            VoiceVM.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName != "IsSettingControlOpen") return;
                if (VoiceVM.IsSettingControlOpen == false) return;
                MainWindowVM.IsSettingControlOpen = !VoiceVM.IsSettingControlOpen;
            };

            // When the main window opens its settings panel while the external window is on, the
            // panel here is closed, so at most one of the two stays open.
            this.MainWindowVM.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName != "IsSettingControlOpen") return;
                if (MainWindowVM.IsSettingControlOpen == false) return;
                if (VoiceVM.IsExtWindowOn == true)
                    this.VoiceVM.IsSettingControlOpen = !MainWindowVM.IsSettingControlOpen;
            };
        }
        #region Setting Control
        /// <summary>
        /// A layout change only triggers a relayout while the external window is on, and passes
        /// false so the window state is not changed.
        /// </summary>
        private void LayoutChangeButtonViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentLayoutType")
            {
                if (this.VoiceVM.IsExtWindowOn == true)
                {
                    AbsLocateWindow(false);
                }
            }
        }
        #endregion

        /// <summary>
        /// On every render the mode is reset to normalsmall, the window is made fully opaque and
        /// the resize grip is enabled.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            ownerWindowState = ownerWindow.WindowState;
            mode = VC_mode.normalsmall;
            this.Opacity = 1.0f;
            this.ResizeMode = ResizeMode.CanResizeWithGrip;
        }
        /// <summary>
        /// The only path to a real close: the flag stops OnClosing from cancelling.
        /// </summary>
        public void UserClose()
        {
            forceclose = true;
            Close();
        }

        /// <summary>
        /// The state is saved before a maximized window is put back to Normal, so prevWindowState
        /// still holds Maximized for the next IsVisibleChanged to restore.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            VoiceVM.IsSettingControlOpen = false;
            prevWindowState = this.WindowState;
            this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : this.WindowState;
            if (!forceclose)
            {
                this.Visibility = Visibility.Hidden;
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
        /// <summary>
        /// Reached only when the close was not cancelled; the null checks let it run even without a
        /// voice view model.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (this.VoiceVM != null)
            {
                if (this.VoiceVM.VoiceControlModel != null)
                {
                    this.VoiceVM.VoiceControlModel.DisposeAllVideoModels();
                }
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Reads Visibility instead of e.NewValue; on hiding it marks the external window off and
        /// closes settings, and then stops.
        /// </summary>
        private void VideoConferenceView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(this.Visibility == Visibility.Hidden)
            {
                ((VoiceControlViewModel)this.DataContext).IsExtWindowOn = false;
                this.VoiceVM.IsSettingControlOpen = false;
                return;
            }

            // Keeps the placement nibble and replaces the size nibble from the self-view status,
            // e.g. bailarge 0x21 with status Small becomes 0x20, baismall; Off and unknown values
            // give the nodisp nibble.
            SelfViewStatus SelfViewStatus = ((VoiceControlViewModel)this.DataContext).SelfViewButtonViewModel.CurrentSelfViewStatus;
            switch (SelfViewStatus)
            {
                case MelviNor.Client.Desktop.Application.Model.Agent.SelfViewStatus.Small:
                    mode = (VC_mode)((int)mode & 0xF0);
                    break;
                case MelviNor.Client.Desktop.Application.Model.Agent.SelfViewStatus.Large:
                    mode = (VC_mode)(((int)mode & 0xF0) | 0x1);
                    break;
                case MelviNor.Client.Desktop.Application.Model.Agent.SelfViewStatus.Off:
                default:
                    mode = (VC_mode)(((int)mode & 0xF0) | 0x2);
                    break;
            }
            // Restores the state saved on closing, then resizes the video without forcing a
            // window-state change.
            this.WindowState = prevWindowState;
            AbsLocateWindow(false);
        }

        /// <summary>
        /// The touch point is taken relative to this window before it is handed to the view model.
        /// </summary>
        private void Button_TouchDown(object sender, TouchEventArgs e)
        {
            this.VoiceVM.SetCurrentTouchPoint(e.GetTouchPoint(this));
        }

        private void Button_TouchUp(object sender, TouchEventArgs e)
        {
            this.VoiceVM.IsTouch = false;
        }

        private void MicButton_TouchLeave(object sender, TouchEventArgs e)
        {
            this.VoiceVM.TouchLeaveMicButton(e.GetTouchPoint(this));
        }

        /// <summary>
        /// The first sizing (previous height 0) only lays out the view; any later resize drops the
        /// placement back to normal and keeps the self-view size, e.g. maxlarge becomes
        /// normallarge.
        /// </summary>
        private void VideoConferenceView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.PreviousSize.Height == 0)
            {
                AbsLocateWindow(true);
                return;
            }
            switch (mode)
            {
                case VC_mode.normallarge:
                case VC_mode.bailarge:
                case VC_mode.maxlarge:
                case VC_mode.freelarge:
                    mode = VC_mode.normallarge;
                    break;
                case VC_mode.normalsmall:
                case VC_mode.baismall:
                case VC_mode.maxsmall:
                case VC_mode.freesmall:
                    mode = VC_mode.normalsmall;
                    break;
                case VC_mode.normalnodisp:
                case VC_mode.bainodisp:
                case VC_mode.maxnodisp:
                case VC_mode.freenodisp:
                    mode = VC_mode.normalnodisp;
                    break;
                default:
                    break;
            }
            AbsLocateWindow(true);
        }

        /// <summary>
        /// Does nothing unless forcelocate is true. SizeChanged is detached while WindowState
        /// changes, so the resize this causes does not pass through VideoConferenceView_SizeChanged
        /// and reset the mode to normal.
        /// </summary>
        private void SetVCmode(WindowState windowState, bool forcelocate)
        {
            if (forcelocate==false)
            {
                return;
            }

            this.SizeChanged -= VideoConferenceView_SizeChanged;
            if (windowState == WindowState.Maximized)
            {
                // A maximized window gets no resize grip; the normal state brings the grip back.
                this.ResizeMode = ResizeMode.NoResize;
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                this.ResizeMode = ResizeMode.CanResizeWithGrip;
                this.WindowState = WindowState.Normal;
            }
            this.SizeChanged += new SizeChangedEventHandler(VideoConferenceView_SizeChanged);
        }

        private void QualityIndicatorGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            QualityIndicatorPopup.IsOpen = true;
        }

        private void QualityIndicatorGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            QualityIndicatorPopup.IsOpen = false;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body on the UI thread and waits for it, so this can be called
        /// from other threads. With an image view 4 wide, width becomes 4 - 5 = -1 and nothing is
        /// laid out or refreshed.
        /// </summary>
        public void AbsLocateWindow(bool forcelocate)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                VoiceControlViewModel voiceControlViewModel = (VoiceControlViewModel)this.DataContext;
                double width = imageView.ActualWidth - VIEW_MARGIN;
                double height = imageView.ActualHeight - VIEW_MARGIN;

                if (width <= 0 || height <= 0)
                {
                    return;
                }
                
                switch (mode)
                {
                    // Normal and free placements only pass the size to the video model and leave
                    // the window state as it is.
                    case VC_mode.normalsmall:
                    case VC_mode.normallarge:
                    case VC_mode.normalnodisp:
                    case VC_mode.freesmall:
                    case VC_mode.freelarge:
                    case VC_mode.freenodisp:
                        voiceControlViewModel.VideoInternalModel.VideoSizeChanged(width, height);
                        break;
                    case VC_mode.maxsmall:
                    case VC_mode.maxlarge:
                    case VC_mode.maxnodisp:
                        // Max and bai placements set the window state first (only when forced),
                        // then read the image view size again for the video model.
                        SetVCmode(WindowState.Maximized, forcelocate);
                        voiceControlViewModel.VideoInternalModel.VideoSizeChanged(imageView.ActualWidth - VIEW_MARGIN, imageView.ActualHeight - VIEW_MARGIN);
                        break;
                    case VC_mode.baismall:
                    case VC_mode.bailarge:
                    case VC_mode.bainodisp:
                        SetVCmode(WindowState.Normal, forcelocate);
                        voiceControlViewModel.VideoInternalModel.VideoSizeChanged(imageView.ActualWidth - VIEW_MARGIN, imageView.ActualHeight - VIEW_MARGIN);
                        break;
                    default:
                        break;
                }
                // Runs after every placement, including the default case, as long as the size
                // check above passed.
                voiceControlViewModel.VideoInternalModel.RefreshMyImage();
            }));
        }

        /// <summary>
        /// A left double-click moves any non-bai placement to bai and bai to max, keeping the
        /// self-view size, e.g. normalsmall then baismall then maxsmall; the relocate is forced so
        /// the window state follows.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    switch (mode)
                    {
                        case VC_mode.normalsmall:
                        case VC_mode.maxsmall:
                        case VC_mode.freesmall:
                            mode = VC_mode.baismall;
                            break;
                        case VC_mode.baismall:
                            mode = VC_mode.maxsmall;
                            break;
                        case VC_mode.normallarge:
                        case VC_mode.maxlarge:
                        case VC_mode.freelarge:
                            mode = VC_mode.bailarge;
                            break;
                        case VC_mode.bailarge:
                            mode = VC_mode.maxlarge;
                            break;
                        case VC_mode.normalnodisp:
                        case VC_mode.maxnodisp:
                        case VC_mode.freenodisp:
                            mode = VC_mode.bainodisp;
                            break;
                        case VC_mode.bainodisp:
                            mode = VC_mode.maxnodisp;
                            break;
                        default:
                            break;
                    }
                    AbsLocateWindow(true);
                }
            }
        }

        /// <summary>
        /// Cycles the self-view size small, large, nodisp and back to small, resetting the
        /// placement to normal; the relocate is not forced, so the window state stays as it is.
        /// </summary>
        private void SelfViewButton_Click(object sender, RoutedEventArgs e)
        {
            switch (mode)
            {
                case VC_mode.normalsmall:
                case VC_mode.baismall:
                case VC_mode.maxsmall:
                case VC_mode.freesmall:
                    mode = VC_mode.normallarge;
                    break;
                case VC_mode.normallarge:
                case VC_mode.bailarge:
                case VC_mode.maxlarge:
                case VC_mode.freelarge:
                    mode = VC_mode.normalnodisp;
                    break;
                case VC_mode.normalnodisp:
                case VC_mode.bainodisp:
                case VC_mode.maxnodisp:
                case VC_mode.freenodisp:
                    mode = VC_mode.normalsmall;
                    break;
                default:
                    break;
            }
            AbsLocateWindow(false);
        }

        private void MicVolumeSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The volume is applied on mouse-up, once per drag instead of on each slider change.
        /// </summary>
        private void MicVolumeSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.SetMicVolume();
        }

        private void MicVolumeSlider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void MicVolumeSlider_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void SpeakerVolumeSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void SpeakerVolumeSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.SetSpeakerVolume();
        }

        private void SpeakerButton_TouchLeave(object sender, TouchEventArgs e)
        {
            this.VoiceVM.TouchLeaveSpeakerButton(e.GetTouchPoint(this));
        }

        /// <summary>
        /// Minimizing leaves mode unchanged.
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// A slider at its Minimum counts as mute: the mic is marked off, recorded as a user choice
        /// and muted. Any other value unmutes the mic first and then applies the volume.
        /// </summary>
        private void SetMicVolume()
        {
            VoiceControlViewModel vm = (VoiceControlViewModel)this.DataContext;
            if (vm.MicVolume == MicVolumeSlider.Minimum)
            {
                vm.VoiceControlModel.IsMicOn = false;
                vm.VoiceControlModel.SetIsTurnedMicOnByUser();
                vm.VoiceControlModel.DoSetMicMute();
            }
            else
            {
                vm.VoiceControlModel.IsMicOn = true;
                vm.VoiceControlModel.SetIsTurnedMicOnByUser();
                vm.VoiceControlModel.DoSetMicMute();
                vm.SetMicVolume();
            }
        }

        /// <summary>
        /// Same rule as the mic: Minimum mutes the speaker, any higher value unmutes it and then
        /// applies the volume.
        /// </summary>
        private void SetSpeakerVolume()
        {
            VoiceControlViewModel vm = (VoiceControlViewModel)this.DataContext;
            if (vm.SpeakerVolume == SpeakerVolumeSlider.Minimum)
            {
                vm.VoiceControlModel.IsSpeakerOn = false;
                vm.VoiceControlModel.DoSetSpeakerMute();
            }
            else
            {
                vm.VoiceControlModel.IsSpeakerOn = true;
                vm.VoiceControlModel.DoSetSpeakerMute();
                vm.SetSpeakerVolume();
            }
        }

        /// <summary>
        /// Toggles between max and bai for the current self-view size; normal and free placements
        /// go to max. The relocate is forced.
        /// </summary>
        private void MaxButton_Click(object sender, RoutedEventArgs e)
        {
            switch (mode)
            {
                case VC_mode.normallarge:
                case VC_mode.bailarge:
                case VC_mode.freelarge:
                    mode = VC_mode.maxlarge;
                    break;
                case VC_mode.maxlarge:
                    mode = VC_mode.bailarge;
                    break;
        	    case VC_mode.normalsmall:
                case VC_mode.baismall:
                case VC_mode.freesmall:
                    mode = VC_mode.maxsmall;
                    break;
                case VC_mode.maxsmall:
                    mode = VC_mode.baismall;
                    break;
        	    case VC_mode.normalnodisp:
                case VC_mode.bainodisp:
                case VC_mode.freenodisp:
                    mode = VC_mode.maxnodisp;
                    break;
                case VC_mode.maxnodisp:
                    mode = VC_mode.bainodisp;
                    break;
                default:
                    break;
            }
            AbsLocateWindow(true);
        }

        /// <summary>
        /// Toggles opacity between 0.5 and 0; any other value, such as 1, becomes 0.5. Marking the
        /// event handled stops it from reaching handlers further up the tree.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var tb = (TextBlock)sender;
            if (tb.Opacity == 0.5)
                tb.Opacity = 0;
            else
                tb.Opacity = 0.5;
            e.Handled = true;
        }

        /// <summary>
        /// The reverse order of TextBlock_MouseDown: 0 becomes 0.5 and any other value becomes 0;
        /// the event is not marked handled.
        /// </summary>
        private void userNameTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (userNameTextBlock.Opacity == 0)
                userNameTextBlock.Opacity = 0.5;
            else
                userNameTextBlock.Opacity = 0;
        }

        /// <summary>
        /// Relayout only runs while the window is visible, the view model is present and the voice
        /// panel has started.
        /// </summary>
        private void ImageView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (Visibility != Visibility.Visible)
                return;
            if (VoiceVM == null) return;
            if (VoiceVM.VoiceControlModel.VoicePanelStatus != VoicePanelStatusType.vStarted) return;
            AbsLocateWindow(false);
        }

        /// <summary>
        /// The size is scaled by the DPI at the target point because MoveWindow works in device
        /// pixels, e.g. Width 400 at DPI 1.5 gives 600. The first call is shifted 1 pixel and
        /// narrowed 1 pixel without a repaint, so the second, exact call with a repaint is always a
        /// change of position and size.
        /// </summary>
        public void MoveThisWindow(Point newLocation)
        {
            if (_hwnd == IntPtr.Zero)
            {
                _hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            }
            double _frameDPI = PerMonitorDPI.DpiFromPoint(newLocation);
            #region Log
            Rect _curScreen = new Rect(newLocation.X, newLocation.Y, this.Width * _frameDPI, this.Height * _frameDPI);
            App.logger.InfoFormat("Video Conference Window before move, Window: {0}", _curScreen);
            #endregion
            WinApi.MoveWindow(_hwnd, (int)(_curScreen.X + 1), (int)_curScreen.Y, (int)(_curScreen.Width - 1), (int)_curScreen.Height, false);
            WinApi.MoveWindow(_hwnd, (int)_curScreen.X, (int)_curScreen.Y, (int)_curScreen.Width, (int)_curScreen.Height, true);
            AbsLocateWindow(false);
            #region Log
            App.logger.InfoFormat("Video Conference Window after move, Top: {0}, left: {1}", this.Top, this.Left);
            #endregion
        }

        /// <summary>
        /// A click whose source is the video image list control is marked handled before the base
        /// class sees it.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var contentControl = e.Source as System.Windows.Controls.ContentControl;
            if (contentControl != null)
            {
                if (contentControl.Name.Equals(VideoImageListControlName))
                {
                    e.Handled = true;
                }
            }

            base.OnMouseLeftButtonDown(e);
        }
    }
}
