/*
 * Binds a bottom-panel notification window to its view model and closes the window whenever the
 * view model raises Closed.
 */
using System;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.UIFramework.View.Controls.Notifications;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public partial class VoiceTalkingNotificationWindow : BaseNotificationBottomPanelWindow
    {

        internal VoiceTalkingNotificationWindow(VoiceTalkingNotificationViewModel vm)
        {
            this.DataContext = vm;
            // Subscribed before InitializeComponent and never removed here, so the view model
            // holds this window until it is collected.
            vm.Closed += new EventHandler(vm_Closed);
            InitializeComponent();
        }

        private void vm_Closed(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
