/*
 * Dialog window bound to an ECControlViewModel. It starts the view model's test the first time the
 * window loads and ends that test when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Winform = System.Windows.Forms;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.Model;
using Microsoft.Win32;

using MelviNor.Client.Desktop.Application.Properties;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// ECControlView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ECControlView : System.Windows.Window
    {
        ECControlViewModel ecvm;

        /// <summary>
        /// DataContext is set before InitializeComponent so the XAML bindings resolve against the
        /// view model from the start.
        /// </summary>
        public ECControlView(ECControlViewModel inEcvm)
        {
            this.DataContext = inEcvm;
            ecvm = inEcvm;

            InitializeComponent();
            this.Loaded += ECControlView_Loaded;
        }

        void ECControlView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so ECStart runs only on the first Loaded event.
            this.Loaded -= ECControlView_Loaded;
            ecvm.ECStart();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Ends the test and clears the view model's window reference, so ShowECWindow can open
            // a new window later.
            ecvm.ECEndTestEC();
            base.OnClosed(e);
        }

        private void MicVolumeSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on mouse release, not on every value change while the slider is dragged.
            ecvm.ECControlModel.SetMicVolumeFromUI();
        }
    }
}
