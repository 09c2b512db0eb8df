/*
 * Binds a meeting notification window to its view model and closes the window whenever the view
 * model raises Closed.
 */
using System;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.UIFramework.View.Controls.Notifications;

namespace MelviNor.Client.Desktop.Application.View.Controls
{

    public partial class MeetingNotificationWindow : BaseNotificationWindow
    {
        internal MeetingNotificationWindow(NotifyMessageViewModel vm)
        {
            this.DataContext = vm;
            // The handler is attached before InitializeComponent and is never detached here, so
            // the view model keeps a reference to this window.
            vm.Closed += new EventHandler(vm_Closed);
            InitializeComponent();
        }

        private void vm_Closed(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
