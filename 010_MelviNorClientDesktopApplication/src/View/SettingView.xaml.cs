/*
 * Code-behind for a settings control that keeps its view model's setup-camera button visibility in
 * step with static flags shared by every instance. The static update methods record those flags,
 * and UpdateVidyoSettinigVisible also raises the static SetEvent, which reruns SetDeviceSettings
 * in each subscribed view. UpdateSetupCameraVisible raises nothing, so its change shows on the
 * next load, render or event. A preview-input handler limits typed text to whole numbers from 1 to
 * 65535.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using MelviNor.Client.Desktop.Application.ViewModel;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Utilities;
using System.Text.RegularExpressions;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Interaction logic for SettingView.xaml
    /// </summary>
    public partial class SettingView : UserControl
    {
        #region Fields

        /// <summary>
        /// Static, so one value serves all views; it is set to the opposite of the full-screen
        /// flag.
        /// </summary>
        static bool isSetupCamera = false;
        static bool isVidyoSettinig = false;
        static bool isVoiceSettinig = false;
        /// <summary>
        /// Static multicast event; each view removes SetDeviceSettings before adding it, so a view
        /// never holds two subscriptions.
        /// </summary>
        public static EventHandler SetEvent;

        #endregion

        #region Constructors

        public SettingView()
        {
            this.InitializeComponent();
            this.Unloaded += (s, e) => SetEvent -= SetDeviceSettings;
            // Removing before adding keeps a single subscription if Loaded fires again, and the
            // direct call applies the current flags at once.
            this.Loaded += (s, e) => { SetEvent -= SetDeviceSettings; SetEvent += SetDeviceSettings; SetDeviceSettings(null, EventArgs.Empty); };
        }

        public static readonly DependencyProperty IsExtWindowSettingsOnProperty = DependencyProperty.Register
            ("IsExtWindowSettingsOn", typeof(bool), typeof(SettingView), new FrameworkPropertyMetadata(false));

        public bool IsExtWindowSettingsOn
        {
            get { return (bool)GetValue(IsExtWindowSettingsOnProperty); }
            set { SetValue(IsExtWindowSettingsOnProperty, value); }
        }
        #endregion

        #region Methods

        public static void UpdateSetupCameraVisible(bool isFullScreen)
        {
            isSetupCamera = !isFullScreen;
        }
        
        public static void UpdateVidyoSettinigVisible(bool isContainVidyo,bool isContainVoice)
        {
            isVidyoSettinig = isContainVidyo;
            isVoiceSettinig = isContainVoice;
            // The null check skips raising when no view is subscribed, since invoking a null
            // delegate throws.
            if (SetEvent != null)
            {
                SetEvent(null, EventArgs.Empty);
            }
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Runs on every render, so the handler is removed before being added again and
            // SetDeviceSettings runs once per SetEvent; it is removed when the view unloads.
            SetEvent -= SetDeviceSettings;
            SetEvent += SetDeviceSettings;
            SettingViewModel vm = (this.DataContext as SettingViewModel);
            if (vm != null)
                vm.SetupCameraButtonVisibility = SetVisibility(isSetupCamera);
        }
        public void SetDeviceSettings(object sender, EventArgs e)
        {
            SettingViewModel vm = (this.DataContext as SettingViewModel);
            // Returns quietly when the DataContext is missing or is not a SettingViewModel.
            if (vm == null)
                return;
            vm.SetupCameraButtonVisibility = SetVisibility(isSetupCamera);
        }
        /// <summary>
        /// Just accept NUMBER between 1-65535
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            bool isPass;
            try
            {
                Regex re = new Regex("[0-9]");
                isPass = re.IsMatch(e.Text);
                // Checks the text as it would read after the new characters are inserted at the
                // caret, replacing any selection; for example "6553" plus "6" gives 65536, which is rejected.
                System.Windows.Controls.TextBox box = (System.Windows.Controls.TextBox)e.Source;
                string text = box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, e.Text);
                // The regex passes if any digit appears, so text like "1a" reaches int.Parse,
                // throws, and is rejected in the catch; too-long digit runs overflow and are
                // rejected the same way.
                if (!isPass || int.Parse(text) > 65535 || int.Parse(text) < 1)
                    isPass = false;
                else
                    isPass = true;
            }
            catch
            {
                isPass = false;
            }

            // Setting Handled to true cancels the insertion, so rejected characters never reach
            // the box.
            e.Handled = !isPass;
        }
        #endregion
        #region Parameter
        /// <summary>
        /// False gives Collapsed, which removes the button from layout instead of leaving empty
        /// space.
        /// </summary>
        System.Windows.Visibility SetVisibility(bool set)
        {
            if (set)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }
        #endregion
	}
}
