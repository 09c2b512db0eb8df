using System;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.UIFramework.View.Controls.Notifications;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// The notice listing the exports in progress. It stays while exports run; once all are done
    /// it closes after a short while, unless a new export arrives meanwhile.
    /// </summary>
    public partial class ExportNotificationWindow : BaseNotificationWindow
    {
        private static readonly TimeSpan CloseDelay = TimeSpan.FromSeconds(5);

        private readonly DispatcherTimer closeTimer;

        internal ExportNotificationWindow(ExportNotifyMessageViewModel vm)
        {
            this.DataContext = vm;
            vm.Closed += (sender, args) => Close();
            closeTimer = new DispatcherTimer() { Interval = CloseDelay };
            closeTimer.Tick += CloseTimer_Tick;
            InitializeComponent();
        }

        /// <summary>
        /// Starts the countdown to closing, all exports being done.
        /// </summary>
        public void CloseAfterAllDownloads()
        {
            closeTimer.Stop();
            closeTimer.Start();
        }

        /// <summary>
        /// Stops a countdown to closing; the notice stays.
        /// </summary>
        public void CancelAutoClose()
        {
            closeTimer.Stop();
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            // A notice under the pointer stays until the pointer leaves it.
            if (IsMouseOver)
            {
                return;
            }

            closeTimer.Stop();
            Close();
        }
    }
}
