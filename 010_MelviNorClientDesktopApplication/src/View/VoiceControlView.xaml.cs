/*
 * Sizes and positions a voice and video panel and keeps its video view laid out as that size
 * changes. The panel's width comes from its open state, its size mode, the menu width, MaxWidth
 * and whether the settings view is shown. Showing the settings view also shifts the panel's right
 * margin. Changes to these properties, pointer enter and leave, and main window resizes all meet
 * in ChangeWidth. ChangeWidth asks GetPanelWidth for the target, applies it to this control and to
 * the inner VoiceControl, then re-lays out the video through AbsLocateWindow. View model, model
 * and layout button notifications trigger the same relayout, and the volume sliders push mute and
 * volume to the model on mouse-up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.Button;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Interaction logic for VoiceControlView.xaml
    /// </summary>
    public partial class VoiceControlView : UserControl
    {
        /// <summary>
        /// Defaults to vEnded; its change callback only checks that the new value is one of the
        /// listed statuses.
        /// </summary>
        public static readonly DependencyProperty VoicePanelStatusProperty =
            DependencyProperty.Register("VoicePanelStatus", typeof(VoicePanelStatusType),
                typeof(VoiceControlView), new PropertyMetadata(VoicePanelStatusType.vEnded,
                    VoicePanelStatusTypeChangedCallback));
        /// <summary>
        /// Holds the margin storyboard started while the settings view is open, so RemoveStoryboard
        /// can detach it before another margin is applied; null when none is held.
        /// </summary>
        private Storyboard marginWhenSettingIsOpened = null;
        /// <summary>
        /// Width reserved on the right for the settings view; used as the right margin and
        /// subtracted from the Medium and Large widths.
        /// </summary>
        private const double SETTING_VIEW_SIZE = 225;
        /// <summary>
        /// Width when only the menu shows; it is the one target width that ChangeWidth animates
        /// instead of setting directly.
        /// </summary>
        private const double MENU_ONLY_SIZE = 45;
        /// <summary>
        /// Width for the Small mode and for AutoHide while the overlay is not hidden.
        /// </summary>
        private const double VIDEO_PANEL_SMALL_SIZE = 246;
        /// <summary>
        /// Cached from DataContext by the touch handlers, the IsShareOn handler and
        /// AbsLocateWindow; it stays null until one of them runs, so callbacks that read it check
        /// for null first.
        /// </summary>
        private VoiceControlViewModel voiceControlViewModel;
        /// <summary>
        /// Subtracted from ImageView's actual width and height before the video is resized, so the
        /// video fits inside a small inset.
        /// </summary>
        private const double VIEW_MARGIN = 5;

        /// <summary>
        /// Bound in the constructor to ScreenChangeButtonViewModel.CurrentScreenType, so the view
        /// model's screen type drives the width mode.
        /// </summary>
        public VPanelSizeType PanelSize
        {
            get { return (VPanelSizeType)GetValue(PanelSizeProperty); }
            set { SetValue(PanelSizeProperty, value); }
        }

        public double MenuSize
        {
            get { return (double)GetValue(MenuSizeProperty); }
            set { SetValue(MenuSizeProperty, value); }
        }

        /// <summary>
        /// Registered as the ShowSettingView callback. It first moves the margin, then recomputes
        /// the width, but only in Large mode.
        /// </summary>
        private static void VoicePanelStatusChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VoiceControlView voiceControlViewControl = d as VoiceControlView;
            voiceControlViewControl.AdjustMarginWhenSettingsPanelShown();

            if (voiceControlViewControl.PanelSize == VPanelSizeType.Large)
            {
                ChangeWidth(voiceControlViewControl);
            }
        }

        /// <summary>
        /// Chooses one of three margins. If the settings view is shown and the panel is open, the
        /// margin slides from 0 to a right margin of 225 over 250 ms. If it is shown but the panel
        /// is closed, the 225 margin is set at once. Otherwise the margin goes back to zero.
        /// </summary>
        private void AdjustMarginWhenSettingsPanelShown()
        {
            App.logger.InfoFormat($"VoiceControlView: AdjustMarginWhenSettingsPanelShown PanelSize: {PanelSize}, ShowSettingView: {ShowSettingView}, IsOpen: {IsOpen}, Visibility: {Visibility}");

            // Detaches any earlier margin storyboard before choosing a new margin.
            RemoveStoryboard();

            if (ShowSettingView && IsOpen)
            {
                // The animation always starts from a zero margin, whatever the current margin is,
                // so each reopen slides the full 225.
                marginWhenSettingIsOpened = new Storyboard();

                var animation = new ThicknessAnimation();
                animation.Duration = TimeSpan.FromMilliseconds(250);
                animation.From = new Thickness(0);
                animation.To = new Thickness(0, 0, SETTING_VIEW_SIZE, 0);

                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation, new PropertyPath(MarginProperty));
                marginWhenSettingIsOpened.Children.Add(animation);
                marginWhenSettingIsOpened.Begin(this);
            }
            else if (ShowSettingView && !IsOpen)
            {
                // Passing null clears any animation on Margin; an active or held animation
                // outranks local values, so without this the assignment below would not show.
                BeginAnimation(MarginProperty, null);
                Margin = new Thickness(0, 0, SETTING_VIEW_SIZE, 0);
            }
            else
            {
                BeginAnimation(MarginProperty, null);
                Margin = new Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Does nothing when no margin storyboard is held; otherwise removes it from this element
        /// and forgets it.
        /// </summary>
        private void RemoveStoryboard()
        {
            if (marginWhenSettingIsOpened == null)
                return;

            App.logger.InfoFormat("VoiceControlView: RemoveStoryboard");
            marginWhenSettingIsOpened.Remove(this);
            marginWhenSettingIsOpened = null;
        }

        /// <summary>
        /// PanelSize, MenuSize and IsOpen changes each recompute the width; MaxWidth changes reach
        /// ChangeWidth through OnPropertyChanged instead.
        /// </summary>
        private static void PanelSizePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChangeWidth(d as VoiceControlView);
        }

        private static void MenuSizePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChangeWidth(d as VoiceControlView);
        }

        private static void IsOpenPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChangeWidth(d as VoiceControlView);
        }

        public bool HideVideoPanelOverlay
        {
            get { return (bool)GetValue(HideVideoPanelOverlayProperty); }
            set { SetValue(HideVideoPanelOverlayProperty, value); }
        }

        /// <summary>
        /// Defaults to false. MouseLeave sets it to true in floating AutoHide mode, MouseEnter sets
        /// it back to false, and the settings panel pointer state can also toggle it.
        /// </summary>
        public static readonly DependencyProperty HideVideoPanelOverlayProperty =
            DependencyProperty.Register("HideVideoPanelOverlay", typeof(bool), typeof(VoiceControlView), new PropertyMetadata(false, HideVideoPanelOverlayChangedCallback));

        private static void HideVideoPanelOverlayChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VoiceControlView voiceControlViewControl = d as VoiceControlView;

            App.logger.InfoFormat($"VoiceControlView: HideVideoPanelOverlay: {e.NewValue}, IsMouseOver: {voiceControlViewControl.IsMouseOver}");
            // When the overlay is hidden while the pointer is still over the control, the width is
            // left alone so the panel does not collapse under the cursor.
            if (voiceControlViewControl.HideVideoPanelOverlay && voiceControlViewControl.IsMouseOver)
            {
                return;
            }

            ChangeWidth(voiceControlViewControl);
        }

        /// <summary>
        /// The setter uses SetCurrentValue, so a binding on this property stays in place instead of
        /// being replaced by a local value.
        /// </summary>
        public bool IsMouseEnterSettingsPanel
        {
            get { return (bool)GetValue(IsMouseEnterSettingsPanelProperty); }
            set { SetCurrentValue(IsMouseEnterSettingsPanelProperty, value); ; }
        }

        private static readonly DependencyProperty IsMouseEnterSettingsPanelProperty =
            DependencyProperty.Register("IsMouseEnterSettingsPanel", typeof(bool), typeof(VoiceControlView), new PropertyMetadata(false, IsMouseEnterSettingsPanelChangedCallback));


        /// <summary>
        /// Acts only in AutoHide mode, with a cached view model and a floating video panel. While
        /// the pointer is not over this control, entering the settings panel sets
        /// HideVideoPanelOverlay to false and keeps the panel wide. Leaving it sets
        /// HideVideoPanelOverlay to true, which collapses the panel to menu width through that
        /// property's callback.
        /// </summary>
        private static void IsMouseEnterSettingsPanelChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VoiceControlView voiceControlViewControl = d as VoiceControlView;

            if (!voiceControlViewControl.PanelSize.Equals(VPanelSizeType.AutoHide)) { return; }
            if (voiceControlViewControl.voiceControlViewModel == null) { return; }
            if (!voiceControlViewControl.voiceControlViewModel.VideoPanelPositionType.Equals(VideoPanelPositionType.Floating)) { return; }

            App.logger.InfoFormat($"VoiceControlView: IsMouseEnterSettingsPanelChangedCallback: {e.NewValue}: videoPanelIsMouseOver: {voiceControlViewControl.IsMouseOver} ");
            if (!voiceControlViewControl.IsMouseOver && e.NewValue != null)
            {
                voiceControlViewControl.HideVideoPanelOverlay = !(bool)e.NewValue;
            }
        }

        /// <summary>
        /// Computes the target width and applies it to the outer control: only a 45 target is
        /// animated, over 300 ms from the current Width; any other target clears the animation and
        /// is set at once. The inner VoiceControl gets the new width immediately in both cases, and
        /// SetViewSize then re-lays out the video.
        /// </summary>
        private static void ChangeWidth(VoiceControlView control)
        {
            double width = control.GetPanelWidth();

            // Animate outside-panel width change only for the menu-only width
            if (width == MENU_ONLY_SIZE)
            {
                // A storyboard begun this way keeps holding 45 after it completes, which is why
                // the other branch must clear the Width animation before it can assign a direct
                // value.
                Storyboard sb = new Storyboard();
                DoubleAnimation animation = new DoubleAnimation(control.Width, width, TimeSpan.FromMilliseconds(300));
                Storyboard.SetTarget(animation, control);
                Storyboard.SetTargetProperty(animation, new PropertyPath(WidthProperty));
                sb.Children.Add(animation);
                sb.Begin(control);
            }
            else
            {
                control.BeginAnimation(WidthProperty, null);
                control.Width = width;
            }

            // Inside-panel width change
            control.VoiceControl.Width = width;
            control.SetViewSize();
        }

        /// <summary>
        /// A closed panel is always 0 wide, whatever its mode. For example, with MaxWidth 1000,
        /// MenuSize 70 and the settings view shown, Large gives 1000 − 70 − 225 = 705 and Medium
        /// gives 705 / 2 = 352.5. Without the settings view, Large gives 930 and Medium gives 465.
        /// A size type not listed here yields 0.
        /// </summary>
        private double GetPanelWidth()
        {
            App.logger.InfoFormat("VoiceControlView.xaml.cs>>GetPanelWidth()>>PanelSize:{0}, IsOpen:{1}", PanelSize, IsOpen);
            if (!IsOpen) return 0;

            switch (PanelSize)
            {
                case VPanelSizeType.AutoHide:
                    if (HideVideoPanelOverlay)
                    {
                        return MENU_ONLY_SIZE;
                    }
                    return VIDEO_PANEL_SMALL_SIZE;
                case VPanelSizeType.MenuOnly: return MENU_ONLY_SIZE;
                case VPanelSizeType.Small: return VIDEO_PANEL_SMALL_SIZE;
                case VPanelSizeType.Medium:

                    if (ShowSettingView)
                    {
                        // Medium takes half of the space left after the menu and the settings
                        // view.
                        return (MaxWidth - MenuSize - SETTING_VIEW_SIZE) / 2;
                    }

                    return (MaxWidth - MenuSize) / 2;

                case VPanelSizeType.Large:

                    if (ShowSettingView)
                    {
                        return MaxWidth - MenuSize - SETTING_VIEW_SIZE;
                    }

                    return MaxWidth - MenuSize;
                default: break;
            }

            return 0;
        }

        private enum VC_mode
        {
            normalsmall = 0x10,
            freesmall = 0x40,
            normallarge = 0x11,
            freelarge = 0x41,
            normalnodisp = 0x12,
            freenodisp = 0x42
        }

        /// <summary>
        /// Set to true on the UI thread by dataContext_SettingClicked; each change runs
        /// VoicePanelStatusChangedCallback, which handles both the margin and the Large width.
        /// </summary>
        public bool ShowSettingView
        {
            get { return (bool)GetValue(ShowSettingViewProperty); }
            set { SetValue(ShowSettingViewProperty, value); }
        }

        public static readonly DependencyProperty ShowSettingViewProperty =
            DependencyProperty.Register("ShowSettingView", typeof(bool), typeof(VoiceControlView), new PropertyMetadata(false, VoicePanelStatusChangedCallback));

        /// <summary>
        /// A bubbling event raised on every preview mouse press inside this control, so ancestors
        /// hear of a press even when a child goes on to handle it.
        /// </summary>
        public static readonly RoutedEvent ReceivedPreviewMouseDownEvent = EventManager.RegisterRoutedEvent("ReceivedPreviewMouseDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(VoiceControlView));

        /// <summary>
        /// Provides access to standard event handler, which you can extend.
        /// </summary>
        public event RoutedEventHandler ReceivedPreviewMouseDown
        {
            add { AddHandler(ReceivedPreviewMouseDownEvent, value); }
            remove { RemoveHandler(ReceivedPreviewMouseDownEvent, value); }
        }

        private void RaiseReceivedPreviewMouseDownEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(VoiceControlView.ReceivedPreviewMouseDownEvent);
            RaiseEvent(newEventArgs);
        }

        public VoicePanelStatusType VoicePanelStatus
        {
            get { return (VoicePanelStatusType)GetValue(VoicePanelStatusProperty); }
            set { SetValue(VoicePanelStatusProperty, value); }
        }

        /// <summary>
        /// Defaults to false, which matches the zero starting width until the panel is opened.
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(VoiceControlView), new PropertyMetadata(false, IsOpenPropertyChangedCallback));

        public static readonly DependencyProperty PanelSizeProperty =
            DependencyProperty.Register("PanelSize", typeof(VPanelSizeType), typeof(VoiceControlView), new PropertyMetadata(VPanelSizeType.AutoHide, PanelSizePropertyChangedCallback));

        /// <summary>
        /// The default is written as 70.0 because a dependency property's default must match its
        /// registered type; an int default would fail at registration.
        /// </summary>
        public static readonly DependencyProperty MenuSizeProperty =
            DependencyProperty.Register("MenuSize", typeof(double), typeof(VoiceControlView), new PropertyMetadata(70.0, MenuSizePropertyChangedCallback));

        /// <summary>
        /// Width starts at 0 to match the closed default. The constructor hooks the main window's
        /// SizeChanged, so Application.Current.MainWindow must already exist when this control is
        /// built. Unloaded removes every handler hooked here.
        /// </summary>
        public VoiceControlView()
        {
            Width = 0;

            InitializeComponent();

            DataContextChanged += VoiceControlView_DataContextChanged;
            // The binding path is resolved against whatever DataContext the control later
            // receives.
            SetBinding(PanelSizeProperty, "ScreenChangeButtonViewModel.CurrentScreenType");
            System.Windows.Application.Current.MainWindow.SizeChanged += Window_SizeChanged;
            LayoutChangeButton.DataContextChanged += LayoutChangeButton_DataContextChanged;
            Unloaded += VoiceControlView_Unloaded;
            MouseEnter += VoiceControlView_MouseEnter;
            MouseLeave += VoiceControlView_MouseLeave;
        }

        /// <summary>
        /// Acts only in AutoHide mode. In floating mode with the settings view shown, a pointer
        /// that moved onto a SettingView (found by walking up from the element under the mouse)
        /// leaves the panel expanded. In floating mode with the overlay still visible, it hides the
        /// overlay; that property's callback then narrows the panel, because IsMouseOver is now
        /// false. If the overlay was already hidden, the width is recomputed directly.
        /// </summary>
        private void VoiceControlView_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!PanelSize.Equals(VPanelSizeType.AutoHide)) { return; }

            App.logger.InfoFormat($"VoiceControlView: MouseLeave: ShowSettingView: {ShowSettingView}");
            FrameworkElement currentElementMouseDirectlyOver = Mouse.DirectlyOver as FrameworkElement;

            if (currentElementMouseDirectlyOver != null)
            {
                App.logger.InfoFormat($"VoiceControlView: MouseLeave: currentElementMouseDirectlyOver: " + currentElementMouseDirectlyOver.GetType().Name + " : Name: " + currentElementMouseDirectlyOver.Name);
            }

            if (ShowSettingView)
            {
                if (voiceControlViewModel.VideoPanelPositionType.Equals(VideoPanelPositionType.Floating))
                {
                    if(currentElementMouseDirectlyOver != null && System.Linq.Enumerable.FirstOrDefault(MelviNor.Client.UIFramework.Helper.ViewHelper.GetParent<SettingView>(currentElementMouseDirectlyOver)) != null)
                    {
                        App.logger.InfoFormat($"VoiceControlView: MouseLeave: Mouse.DirectlyOver SettingViewControl");
                        return;
                    }
                }
            }
            
            if (!HideVideoPanelOverlay)
            {
                if (voiceControlViewModel.VideoPanelPositionType.Equals(VideoPanelPositionType.Floating))
                {
                    HideVideoPanelOverlay = true;
                    return;
                }
            }

            if (HideVideoPanelOverlay)
            {
                ChangeWidth(this);
            }
        }

        /// <summary>
        /// Clearing the flag runs its callback, which widens the panel back from menu-only size.
        /// </summary>
        private void VoiceControlView_MouseEnter(object sender, MouseEventArgs e)
        {
            HideVideoPanelOverlay = false;
        }

        /// <summary>
        /// Removes every handler the constructor attached, including the main window subscription,
        /// which would otherwise keep this control reachable through that window's event. The
        /// window is checked for null because the application may be shutting down.
        /// </summary>
        private void VoiceControlView_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= VoiceControlView_Unloaded;
            DataContextChanged -= VoiceControlView_DataContextChanged;
            LayoutChangeButton.DataContextChanged -= LayoutChangeButton_DataContextChanged;
            MouseEnter -= VoiceControlView_MouseEnter;
            MouseLeave -= VoiceControlView_MouseLeave;

            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.SizeChanged -= Window_SizeChanged;
            }
        }

        /// <summary>
        /// Acts only while voice is started, in Large mode, for windows larger than 50 × 50 whose
        /// width changed. It adds the window's width change straight to this control, so a window
        /// going from 1200 to 1300 takes a 600 panel to 700. Exceptions are logged rather than
        /// rethrown.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // from adjust view size when finish desktop share 
            // to adjust AbsoluteLocation of video when window resize
            try { 
            App.logger.DebugFormat("< ========= VoiceControlView.xaml.cs, Window_SizeChanged");
            if (voiceControlViewModel == null) { App.logger.DebugFormat("< ========= VoiceControlView.xaml.cs, Window_SizeChanged, voiceControlViewModel == null"); return; }
            if (voiceControlViewModel.VoiceControlModel == null) { App.logger.DebugFormat("< ========= VoiceControlView.xaml.cs, Window_SizeChanged, voiceControlViewModel.VoiceControlModel == null"); return; }

            if (voiceControlViewModel.VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted)
            {
                App.logger.DebugFormat("< ========= VoiceControlView.xaml.cs, Window_SizeChanged, voiceControlViewModel.VoiceControlModel, VoicePanelStatusType.vStartedll");
                if (PanelSize == VPanelSizeType.Large)
                {
                    if (e.NewSize.Width > 50)
                    {
                        if (e.NewSize.Height > 50)
                        {
                            if (e.WidthChanged == true)
                            {
                                App.logger.DebugFormat("< ========= VoiceControlView.xaml.cs, Window_SizeChanged, voiceControlViewModel.VoiceControlModel, VoicePanelStatusType.vStartedl, VPanelSizeType.Large, Width > 50 && Height > 50, e.WidthChanged");
                                this.Width = this.Width + (e.NewSize.Width - e.PreviousSize.Width);

                            }
                            return;
                        }

                    }

                }

            }
            }
            catch (Exception ex)
            {
                App.logger.InfoFormat("Window_SizeChanged Error:" + ex);
                App.logger.InfoFormat(voiceControlViewModel != null ? "Window_SizeChanged voiceControlViewModel is not null" : "Window_SizeChanged voiceControlViewModel is null");
                App.logger.InfoFormat(voiceControlViewModel.VoiceControlModel != null ? "Window_SizeChanged voiceControlViewModel.VoiceControlModel is not null" : "Window_SizeChanged voiceControlViewModel.VoiceControlModel is null");
            }
    }

        /// <summary>
        /// Posted through the dispatcher so the change runs on the UI thread after the current
        /// work; SetCurrentValue keeps any binding on ShowSettingView.
        /// </summary>
        private void dataContext_SettingClicked(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SetCurrentValue(VoiceControlView.ShowSettingViewProperty, true);
            }));
        }

        /// <summary>
        /// Hard-casts the new DataContext, so any other non-null type throws InvalidCastException.
        /// It hooks both the view model and its VoiceControlModel, and it expects the model to be
        /// non-null.
        /// </summary>
        private void VoiceControlView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            VoiceControlViewModel dataContext = (VoiceControlViewModel)this.DataContext;

            if (dataContext != null)
            {
                dataContext.PropertyChanged += new PropertyChangedEventHandler(datacontext_PropertyChanged);
                dataContext.VoiceControlModel.PropertyChanged += new PropertyChangedEventHandler(VoiceControlModel_PropertyChanged);
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously on the UI thread, so the model may raise IsShareOn
        /// from another thread; the handler refreshes the cached view model and recounts videos.
        /// </summary>
        private void VoiceControlModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsShareOn")
            {
                Dispatcher.Invoke(() =>
                {
                    this.voiceControlViewModel = (VoiceControlViewModel)this.DataContext;

                    this.voiceControlViewModel.SetVideoCount();

                });
            }
        }

        /// <summary>
        /// A RefreshVideoView notification re-fits the video to the current image area.
        /// </summary>
        private void datacontext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RefreshVideoView")
            {
                this.AbsLocateWindow();
            }
        }

        /// <summary>
        /// Hooks the layout button's view model, so a CurrentLayoutType change re-fits the video.
        /// </summary>
        private void LayoutChangeButton_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (LayoutChangeButton.DataContext != null)
            {
                (LayoutChangeButton.DataContext as ViewModel.Button.LayoutChangeButtonViewModel).PropertyChanged += new PropertyChangedEventHandler(lcbvm_PropertyChanged);
            }
        }

        private void lcbvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentLayoutType")
            {
                this.AbsLocateWindow();
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// MaxWidth has no callback of its own here, so this override routes its changes into
        /// ChangeWidth, and the Medium and Large widths follow the available space.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == MaxWidthProperty)
            {
                ChangeWidth(this);
            }

            base.OnPropertyChanged(e);
        }

        private void MicVolumeSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void MicVolumeSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            SetMicVolume();
        }

        /// <summary>
        /// A slider left at its Minimum counts as mute: the mic is marked off, the change is
        /// recorded as the user's, and mute is applied. Any other value unmutes first and then
        /// pushes the volume, so the volume is set only after mute has been cleared.
        /// </summary>
        private void SetMicVolume()
        {
            VoiceControlViewModel vcvm = (VoiceControlViewModel)this.DataContext;
            if (vcvm.MicVolume == this.MicVolumeSlider.Minimum)
            {
                vcvm.VoiceControlModel.IsMicOn = false;
                vcvm.VoiceControlModel.SetIsTurnedMicOnByUser();
                vcvm.VoiceControlModel.DoSetMicMute();
            }
            else
            {
                vcvm.VoiceControlModel.IsMicOn = true;
                vcvm.VoiceControlModel.SetIsTurnedMicOnByUser();
                vcvm.VoiceControlModel.DoSetMicMute();
                vcvm.SetMicVolume();
            }
        }

        /// <summary>
        /// Same pattern as the mic: a speaker volume equal to the slider's Minimum mutes, and any
        /// other value unmutes and then applies the volume.
        /// </summary>
        private void SetSpeakerVolume()
        {
            VoiceControlViewModel vcvm = (VoiceControlViewModel)this.DataContext;
            if (vcvm.SpeakerVolume == this.SpeakerVolumeSlider.Minimum)
            {
                vcvm.VoiceControlModel.IsSpeakerOn = false;
                vcvm.VoiceControlModel.DoSetSpeakerMute();
            }
            else
            {
                vcvm.VoiceControlModel.IsSpeakerOn = true;
                vcvm.VoiceControlModel.DoSetSpeakerMute();
                vcvm.SetSpeakerVolume();
            }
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
            SetSpeakerVolume();
        }

        /// <summary>
        /// The touch handlers each re-read the view model from DataContext and pass touch points
        /// relative to this control.
        /// </summary>
        private void Button_TouchDown(object sender, TouchEventArgs e)
        {
            this.voiceControlViewModel = (VoiceControlViewModel)this.DataContext;
            this.voiceControlViewModel.SetCurrentTouchPoint(e.GetTouchPoint(this));
        }

        private void Button_TouchUp(object sender, TouchEventArgs e)
        {
            this.voiceControlViewModel = (VoiceControlViewModel)this.DataContext;
            this.voiceControlViewModel.IsTouch = false;
        }

        private void MicButton_TouchLeave(object sender, TouchEventArgs e)
        {
            this.voiceControlViewModel = (VoiceControlViewModel)this.DataContext;
            this.voiceControlViewModel.TouchLeaveMicButton(e.GetTouchPoint(this));
        }

        private void SpeakerButton_TouchLeave(object sender, TouchEventArgs e)
        {
            this.voiceControlViewModel = (VoiceControlViewModel)this.DataContext;
            this.voiceControlViewModel.TouchLeaveSpeakerButton(e.GetTouchPoint(this));
        }

        /// <summary>
        /// The quality popup stays open only while the pointer is over the indicator grid.
        /// </summary>
        private void QualityIndicatorGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            this.QualityIndicatorPopup.IsOpen = true;

        }

        private void QualityIndicatorGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.QualityIndicatorPopup.IsOpen = false;
        }

        /// <summary>
        /// The listed statuses pass through; any other value, such as an integer cast to the enum,
        /// throws NotSupportedException during the property change.
        /// </summary>
        private static void VoicePanelStatusTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VoicePanelStatusType newStatus = (VoicePanelStatusType)e.NewValue;
            switch (newStatus)
            {
                case VoicePanelStatusType.vEnded:
                case VoicePanelStatusType.vEnding:
                    {

                    }
                    break;
                case VoicePanelStatusType.vJoining:
                case VoicePanelStatusType.vStarted:
                case VoicePanelStatusType.vConfirm:
                    {

                    }
                    break;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Runs through Dispatcher.Invoke because it is reached from PropertyChanged handlers that
        /// may fire off the UI thread. It is skipped in MenuOnly mode and when the inset viewport
        /// is not positive. For example, an ImageView of 405 × 305 sends 400 × 300 to
        /// VideoSizeChanged before the image is refreshed.
        /// </summary>
        private void AbsLocateWindow()
        {
            this.Dispatcher.Invoke(() =>
            {
                VoiceControlViewModel dataContext = this.voiceControlViewModel = (VoiceControlViewModel)this.DataContext;

                if (dataContext != null && dataContext.ScreenChangeButtonViewModel.CurrentScreenType != VPanelSizeType.MenuOnly)
                {
                    double viewPortWidth = ImageView.ActualWidth - VIEW_MARGIN;
                    double viewPortHeight = ImageView.ActualHeight - VIEW_MARGIN;

                    {
                        if (viewPortWidth <= 0 || viewPortHeight <= 0)
                            return;
                        dataContext.VideoInternalModel.VideoSizeChanged(viewPortWidth, viewPortHeight);
                        dataContext.VideoInternalModel.RefreshMyImage();
                    }
                }
            });
        }

        private void SetViewSize()
        {
            this.AbsLocateWindow();
        }

        /// <summary>
        /// A ResizeImage area that grows from a zero width or height to a non-zero size on both
        /// axes tells the model the video panel appeared. Re-layout then happens only when a cached
        /// view model exists and voice is started.
        /// </summary>
        private void ImageView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            VoiceControlViewModel vcvm = (VoiceControlViewModel)this.DataContext;

            if (vcvm != null)
            {
                if (e.PreviousSize.Width == 0 || e.PreviousSize.Height == 0)
                {
                    if (e.NewSize.Width != 0)
                    {
                        if (e.NewSize.Height != 0)
                        {
                            vcvm.VoiceControlModel.RaiseVideoPanelShowed();

                        }
                    }
                }
            }
            if (voiceControlViewModel == null || voiceControlViewModel.VoiceControlModel.VoicePanelStatus != VoicePanelStatusType.vStarted)
            {
                return;
            }



            this.AbsLocateWindow();
        }

        /// <summary>
        /// Clicking toggles the user name between hidden and half visible; any non-zero opacity
        /// counts as visible and goes to 0.
        /// </summary>
        private void userNameTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.userNameTextBlock.Opacity != 0)
            {
                this.userNameTextBlock.Opacity = 0;
            }
            else
            {
                this.userNameTextBlock.Opacity = 0.5;
            }
        }

        /// <summary>
        /// The routed event is raised after the base handler, so class handling runs first.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            RaiseReceivedPreviewMouseDownEvent();
        }
    }
}
