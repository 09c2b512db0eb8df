using System;
using System.Windows;
using MelviNor.Client.UIFramework.Behaviors;
using Microsoft.Xaml.Behaviors;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// The program's window: owner of the dialogs DialogManager shows, and, when
    /// SaveWindowPosition is set, restores and saves its placement through WindowStateSettings.
    /// </summary>
    public class TOWindow : Window
    {
        public static readonly DependencyProperty SaveWindowPositionProperty =
            DependencyProperty.Register("SaveWindowPosition", typeof(bool), typeof(TOWindow), new PropertyMetadata(false));

        public TOWindow()
        {
            // Attached once the XAML has set SaveWindowPosition, before the window is shown.
            SourceInitialized += (sender, e) => Interaction.GetBehaviors(this).Add(new WindowsSettingBehaviour());
        }

        public bool SaveWindowPosition
        {
            get { return (bool)GetValue(SaveWindowPositionProperty); }
            set { SetValue(SaveWindowPositionProperty, value); }
        }

        /// <summary>
        /// Where the placement is kept; a WindowApplicationSettings for this window type when none
        /// is given.
        /// </summary>
        public IWindowPlacementSettings WindowStateSettings
        {
            get { return windowStateSettings ?? (windowStateSettings = new WindowApplicationSettings(this)); }
            set { windowStateSettings = value; }
        }

        private IWindowPlacementSettings windowStateSettings;
    }
}
