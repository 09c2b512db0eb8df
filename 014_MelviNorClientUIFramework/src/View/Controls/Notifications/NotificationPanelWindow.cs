using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MelviNor.Client.UIFramework.View.Controls.Notifications
{
    /// <summary>
    /// Borderless topmost window that stacks notices near the main window's top-right corner
    /// (or where the user last left it, kept in NotificationTopRightPointRelativeToMainWindow).
    /// At most three notices show at once; later ones wait in arrival order. A notice leaves when
    /// it raises Closed or, when IsAutoClose, after AutoCloseDuration; the window hides when none
    /// is left.
    /// </summary>
    public class NotificationPanelWindow : BaseNotificationPanelWindow
    {
        private const int MAX_NOTIFICATIONS = 3;
        protected const double PanelMargin = 20;

        public static readonly DependencyProperty NotificationWidthProperty =
            DependencyProperty.Register("NotificationWidth", typeof(double), typeof(NotificationPanelWindow), new PropertyMetadata(280.0, OnNotificationSizeChanged));

        public static readonly DependencyProperty NotificationHeightProperty =
            DependencyProperty.Register("NotificationHeight", typeof(double), typeof(NotificationPanelWindow), new PropertyMetadata(100.0, OnNotificationSizeChanged));

        public static readonly DependencyProperty AutoCloseDurationProperty =
            DependencyProperty.Register("AutoCloseDuration", typeof(TimeSpan), typeof(NotificationPanelWindow), new PropertyMetadata(TimeSpan.FromSeconds(5)));

        private readonly StackPanel notificationsPanel = new StackPanel();
        private readonly List<BaseNotificationWindow> buffer = new List<BaseNotificationWindow>();
        private int count;

        public NotificationPanelWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.Height;
            Width = NotificationWidth;
            Content = notificationsPanel;

            Window mainWindow = Application.Current.MainWindow;
            mainWindow.LocationChanged += (sender, e) => AdjustPositionRelativeToMainWindow();
            mainWindow.SizeChanged += (sender, e) => AdjustPositionRelativeToMainWindow();
        }

        public double NotificationWidth
        {
            get { return (double)GetValue(NotificationWidthProperty); }
            set { SetValue(NotificationWidthProperty, value); }
        }

        public double NotificationHeight
        {
            get { return (double)GetValue(NotificationHeightProperty); }
            set { SetValue(NotificationHeightProperty, value); }
        }

        public TimeSpan AutoCloseDuration
        {
            get { return (TimeSpan)GetValue(AutoCloseDurationProperty); }
            set { SetValue(AutoCloseDurationProperty, value); }
        }

        /// <summary>
        /// The saved position of this panel, relative to the main window's client area.
        /// </summary>
        protected virtual POINTDOUBLE? SavedPosition
        {
            get { return notificationWindowApplicationSettings.NotificationTopRightPointRelativeToMainWindow; }
            set { notificationWindowApplicationSettings.NotificationTopRightPointRelativeToMainWindow = value; }
        }

        public void AddNotification(BaseNotificationWindow notification)
        {
            notification.Id = count++;
            notification.Timestamp = DateTime.Now.Ticks;
            notification.Width = NotificationWidth;
            notification.Height = NotificationHeight;
            notification.Closed += (sender, e) => RemoveNotification(notification);

            if (notificationsPanel.Children.Count >= MAX_NOTIFICATIONS)
            {
                buffer.Add(notification);
            }
            else
            {
                DoAddNotification(notification);
            }

            if (!IsVisible)
            {
                Show();
                AdjustPosition();
            }
        }

        /// <summary>
        /// True while the notice is shown or waiting to be shown.
        /// </summary>
        public bool IsNotificationExist(BaseNotificationWindow notification)
        {
            return notificationsPanel.Children.Contains(notification) || buffer.Contains(notification);
        }

        public void RemoveNotification(BaseNotificationWindow notification)
        {
            buffer.Remove(notification);
            if (!notificationsPanel.Children.Contains(notification))
            {
                return;
            }

            notificationsPanel.Children.Remove(notification);
            if (buffer.Count > 0)
            {
                var next = buffer[0];
                buffer.RemoveAt(0);
                DoAddNotification(next);
            }

            if (notificationsPanel.Children.Count == 0)
            {
                Hide();
            }
        }

        private void DoAddNotification(BaseNotificationWindow notification)
        {
            notificationsPanel.Children.Add(notification);
            if (notification.IsAutoClose)
            {
                var timer = new DispatcherTimer { Interval = AutoCloseDuration };
                timer.Tick += (sender, e) =>
                {
                    // A notice under the pointer stays until the pointer leaves it.
                    if (notification.IsMouseOver)
                    {
                        return;
                    }

                    timer.Stop();
                    RemoveNotification(notification);
                };
                timer.Start();
            }
        }

        private static void OnNotificationSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (NotificationPanelWindow)d;
            window.Width = window.NotificationWidth;
            foreach (FrameworkElement notification in window.notificationsPanel.Children)
            {
                notification.Width = window.NotificationWidth;
                notification.Height = window.NotificationHeight;
            }
        }

        public override void AdjustPosition()
        {
            AdjustPositionRelativeToMainWindow();
        }

        public override void AddPositionRelativeToMainWindowInUserConfig()
        {
            SavedPosition = GetPositionRelativeToMainWindow();
        }

        /// <summary>
        /// Puts the panel at its saved place relative to the main window, or at the default
        /// corner when none is saved.
        /// </summary>
        public override void AdjustPositionRelativeToMainWindow()
        {
            if (!IsVisible)
            {
                return;
            }

            POINTDOUBLE? saved = SavedPosition;
            GetScreenCoordinatesRelativeToMainWindow(saved ?? GetDefaultPosition());
        }

        /// <summary>
        /// The top-right corner of the main window's client area, inside a margin, in device
        /// pixels relative to that area.
        /// </summary>
        protected virtual POINTDOUBLE GetDefaultPosition()
        {
            Window mainWindow = Application.Current.MainWindow;
            double dpi = VisualTreeHelper.GetDpi(mainWindow).DpiScaleX;
            return new POINTDOUBLE((mainWindow.ActualWidth - Width - PanelMargin) * dpi, PanelMargin * dpi);
        }
    }
}
