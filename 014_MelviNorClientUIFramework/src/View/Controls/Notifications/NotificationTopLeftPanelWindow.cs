using System.Windows;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.View.Controls.Notifications
{
    /// <summary>
    /// The notice panel at the main window's top-left corner (saved in
    /// NotificationTopLeftPointRelativeToMainWindow).
    /// </summary>
    public class NotificationTopLeftPanelWindow : NotificationPanelWindow
    {
        protected override POINTDOUBLE? SavedPosition
        {
            get { return notificationWindowApplicationSettings.NotificationTopLeftPointRelativeToMainWindow; }
            set { notificationWindowApplicationSettings.NotificationTopLeftPointRelativeToMainWindow = value; }
        }

        protected override POINTDOUBLE GetDefaultPosition()
        {
            double dpi = VisualTreeHelper.GetDpi(Application.Current.MainWindow).DpiScaleX;
            return new POINTDOUBLE(PanelMargin * dpi, PanelMargin * dpi);
        }
    }
}
