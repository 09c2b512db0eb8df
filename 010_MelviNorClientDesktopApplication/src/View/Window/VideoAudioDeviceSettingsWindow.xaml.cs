/*
 * Device settings window that runs ApplyJoinBTN's command when a storyboard completes while the
 * window is still loaded, logging each step with the instance hash.
 */
using log4net;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// Interaction logic for VideoAudioDeviceSettingsWindow.xaml
    /// </summary>
    public partial class VideoAudioDeviceSettingsWindow : System.Windows.Window
    {
        public VideoAudioDeviceSettingsWindow()
        {
            App.logger.InfoFormat("vadtwvm view:{0} ctr", GetHashCode());
            InitializeComponent();
        }



        private void Storyboard_Completed(object sender, System.EventArgs e)
        {
            // A completion arriving after unloading is logged and ignored, so the command never
            // runs for a window that is no longer loaded.
            if (!IsLoaded)
            {
                App.logger.InfoFormat("vadtwvm view:{0} Storyboard_Completed, !IsLoaded", GetHashCode());
                return;
            }

            try
            {
                App.logger.InfoFormat("vadtwvm view:{0} Storyboard_Completed", GetHashCode());
                // Passes the window itself as the command parameter; any exception, including a
                // missing command, is logged, not rethrown.
                ApplyJoinBTN.Command.Execute(this);
            }
            catch (System.Exception ex)
            {
                App.logger.ErrorFormat("Failed completion of auto close for preview window. {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }
    }
}
