/*
 * Shows notifications in a window anchored to the bottom-right corner of the main window's working
 * area, with at most three visible in NotificationsControl and the rest queued in buffer.
 * AddNotification either displays an item or queues it. Displaying an item runs a height
 * storyboard that grows the window upward and, for auto-closing items, a fade-and-collapse
 * storyboard. Each removal ends in PanelAnimation, which promotes the oldest queued item, skipping
 * any queued longer than five seconds, or resizes the window and hides it once empty. The clear
 * button stops pending auto-close storyboards and empties both collections.
 */
using System;
using System.Collections.ObjectModel;
using System.Media;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using log4net;
using MelviNor.Client.Utilities;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.UIFramework.View.Controls.Notifications {
    [ContentProperty("NotificationBody")]
    public partial class NotificationBottomPanelWindow : Window {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Visible item limit; a fourth and later notification waits in buffer.
        /// </summary>
        private const byte MAX_NOTIFICATIONS = 3;
        /// <summary>
        /// Seconds; the default AutoCloseDuration and also the age after which a buffered item is
        /// dropped in TimerCheck.
        /// </summary>
        private const double AutoCloseTimeSpan = 5;
        private const double PanelMargin = 20;
        private const double ColorBarHeight = 20;
        /// <summary>
        /// Next Id handed out by AddNotification, incremented once per call.
        /// </summary>
        private int count;
        private const int WAIT_SECONDS_PER_ITEM = 6;
        /// <summary>
        /// Collects one stb.Remove handler per auto-closed notification, so the clear button can
        /// stop all of them at once.
        /// </summary>
        private EventHandler ClearEvent;
        public TimeSpan AutoCloseDuration {
            get { return (TimeSpan)GetValue(AutoCloseDurationProperty); }
            set { SetValue(AutoCloseDurationProperty, value); }
        }

        public static readonly DependencyProperty AutoCloseDurationProperty =
          DependencyProperty.Register(
            "AutoCloseDuration",
            typeof(TimeSpan),
            typeof(NotificationBottomPanelWindow), new PropertyMetadata(TimeSpan.FromSeconds(AutoCloseTimeSpan)));

        public double NotificationWidth {
            get { return (double)GetValue(NotificationWidthProperty); }
            set { SetValue(NotificationWidthProperty, value); }
        }

        /// <summary>
        /// Width change re-runs the width and position calculation; the default 280 gives a window
        /// width of 290.
        /// </summary>
        public static readonly DependencyProperty NotificationWidthProperty =
            DependencyProperty.Register(
                "NotificationWidth",
                typeof(double), typeof(NotificationBottomPanelWindow),
                new PropertyMetadata(280.0, NotificationWidthChangedCallback));

        public double NotificationHeight {
            get { return (double)GetValue(NotificationHeightProperty); }
            set { SetValue(NotificationHeightProperty, value); }
        }

        /// <summary>
        /// The height callback recomputes the window height from the current item count using the
        /// new per-item value.
        /// </summary>
        public static readonly DependencyProperty NotificationHeightProperty =
            DependencyProperty.Register(
                "NotificationHeight",
                typeof(double), typeof(NotificationBottomPanelWindow),
                new PropertyMetadata(100.0, NotificationHeightChangedCallback));

        /// <summary>
        /// FIFO queue of notifications that did not fit; index 0 is the oldest and is promoted
        /// first.
        /// </summary>
        private readonly ObservableCollection<BaseNotificationBottomPanelWindow> buffer = new ObservableCollection<BaseNotificationBottomPanelWindow>();

        public NotificationBottomPanelWindow() {
            InitializeComponent();
            // Extra half margin beyond the item width, e.g. 280 + 10 = 290.
            Width = NotificationWidth + PanelMargin / 2;
            Height = 2 * ColorBarHeight; // height 40
            AdjustPosition();
        }

        /// <summary>
        /// Pins the bottom edge to the working-area bottom and keeps PanelMargin from the right
        /// edge; it does nothing before the application or main window exists.
        /// </summary>
        private void AdjustPosition() {
            if (Application.Current == null) { return; }
            if (Application.Current.MainWindow == null) return;
            var workingArea = Application.Current.MainWindow.GetWorkingAreaPerMonitorWithDPI();
            Top = workingArea.Bottom - Height;
            Left = workingArea.Right - PanelMargin - Width;

        }

        private static void NotificationWidthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NotificationBottomPanelWindow).Width = (double)e.NewValue + PanelMargin / 2;
            (d as NotificationBottomPanelWindow).AdjustPosition();
        }

        private static void NotificationHeightChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NotificationBottomPanelWindow window = d as NotificationBottomPanelWindow;
            // Same rule as SetHeight: three or more items give a fixed height of 3 × item + 40,
            // and zero items give 0.
            if (window.NotificationsControl.Items.Count + 1 > MAX_NOTIFICATIONS)
                window.Height = (double)e.NewValue * MAX_NOTIFICATIONS + PanelMargin + ColorBarHeight;
            else {
                var panelMargin = ColorBarHeight * 2; //40
                if (window.NotificationsControl.Items.Count == 0) {
                    panelMargin = 0;
                }
                window.Height = (double)e.NewValue * window.NotificationsControl.Items.Count + panelMargin;
            }
        }

        /// <summary>
        /// Stamps Id and Timestamp before any branching, so queued items age from the moment they
        /// are added, not from when they are shown.
        /// </summary>
        public void AddNotification(BaseNotificationBottomPanelWindow notification) {
            notification.Id = count++;
            notification.Timestamp = DateTime.Now.Ticks;
            // Routes the item's own close through Close, which handles both displayed and
            // still-queued items.
            notification.Closed += (t, a) => Close(notification);

            if (NotificationsControl.Items.Count + 1 > MAX_NOTIFICATIONS) {
                buffer.Add(notification);
            }
            else {
                DoAddNotification(notification);
            }

            // The window is repositioned and shown whenever it holds an item and is not the active
            // window.
            if (NotificationsControl.Items.Count > 0 && !IsActive) {
                AdjustPosition();
                Show();
                logger.InfoFormat("NotificationBottomPanelWindow: after show: win. TOp: {0}, Left: {1}", Top, Left);
            }
        }

        /// <summary>
        /// Removes from whichever collection holds the item; absent items are ignored.
        /// </summary>
        public void RemoveNotification(BaseNotificationBottomPanelWindow notification) {
            if (NotificationsControl.Items.Contains(notification)) {
                NotificationsControl.Items.Remove(notification);
            }
            if (buffer.Contains(notification)) {
                buffer.Remove(notification);
            }
        }


        /// <summary>
        /// Pops the oldest queued item; an expired item is discarded and PanelAnimation tries the
        /// next one, so stale items are never shown.
        /// </summary>
        private void AddNewNotification() {

            if (buffer.Count > 0) {
                var notification = buffer[0];
                buffer.RemoveAt(0);
                if (TimerCheck(notification)) {

                    DoAddNotification(notification);
                }
                else {
                    PanelAnimation();
                }
            }
        }


        /// <summary>
        /// Adding first lets AutoClose read the new count, which scales its delay.
        /// </summary>
        private void DoAddNotification(BaseNotificationBottomPanelWindow notification) {
            NotificationsControl.Items.Add(notification);
            HeightStoryboard(NotificationsControl.Items.Count, 0.1).Begin();

            if (notification.IsAutoClose) {
                AutoClose(notification);
            }
        }

        /// <summary>
        /// Returns a storyboard that animates Top and Height together so the bottom edge stays
        /// fixed while the panel grows or shrinks. With no main window, or more than three items,
        /// the storyboard is empty, though Left is still updated.
        /// </summary>
        private Storyboard HeightStoryboard(int itemCount, double timespan = 0.1) {
            var stb = new Storyboard();
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                var pDpiWorkingArea = Application.Current.MainWindow.GetWorkingAreaPerMonitorWithDPI();
                this.Left = pDpiWorkingArea.Right - PanelMargin - this.Width;
                if (itemCount <= MAX_NOTIFICATIONS)
                {
                    var ts = TimeSpan.FromSeconds(timespan);

                    // Example with NotificationHeight 100 and two items: Height goes from its
                    // current value to 240 and Top to bottom − 240.
                    var topDoubleAnimation = new DoubleAnimation(pDpiWorkingArea.Bottom - this.Height, pDpiWorkingArea.Bottom - SetHeight(itemCount), ts);

                    Storyboard.SetTarget(topDoubleAnimation, this);
                    Storyboard.SetTargetProperty(topDoubleAnimation, new PropertyPath(Window.TopProperty));
                    var heightDoubleAnimation = new DoubleAnimation(this.Height, SetHeight(itemCount), ts);

                    Storyboard.SetTarget(heightDoubleAnimation, this);
                    Storyboard.SetTargetProperty(heightDoubleAnimation, new PropertyPath(Window.HeightProperty));

                    stb.Children.Add(topDoubleAnimation);
                    stb.Children.Add(heightDoubleAnimation);
                    stb.Completed += (t, a) => {
                        // Reaching zero items hides the window after it has shrunk to height 0.
                        if (itemCount < 1) {
                            Hide();
                        }
                    };
                }
            }
            return stb;
        }

        /// <summary>
        /// With items still queued, it refills at once; otherwise it shrinks the panel to the
        /// current count and checks the queue again when the animation ends.
        /// </summary>
        private void PanelAnimation() {
            if (buffer.Count > 0) {
                AddNewNotification();
            }
            else {
                var stb = HeightStoryboard(NotificationsControl.Items.Count, 0.2);
                stb.Completed += (t, a) => AddNewNotification();
                stb.Begin();
            }
        }

        /// <summary>
        /// Target window height for a count. One item gives 100 + 40 = 140, two give 240, and three
        /// or more give 300 + 20 + 20 = 340, all with the default item height of 100.
        /// </summary>
        private double SetHeight(int item)
        {
            double height;
            if (item + 1 > MAX_NOTIFICATIONS)
                height = NotificationHeight * MAX_NOTIFICATIONS + PanelMargin + ColorBarHeight;
            else
            {
                var panelMargin = ColorBarHeight * 2;
                if (item == 0) {
                    panelMargin = 0;
                }
                height = NotificationHeight * item + panelMargin;
            }
            return height;
        }

        private bool TimerCheck(BaseNotificationBottomPanelWindow notification) {
            // Example: an item queued at t and promoted at t + 6 s has endTime t + 5 s < now, so
            // it is dropped.
            var endTime = TimeSpan.FromTicks(notification.Timestamp) + TimeSpan.FromSeconds(AutoCloseTimeSpan);
            var now = TimeSpan.FromTicks(DateTime.Now.Ticks);

            if (endTime.CompareTo(now) < 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A queued item is just dequeued. A displayed one is hidden at once through zero opacity
        /// and a zero-length height animation, whose completion refills the panel.
        /// </summary>
        private void Close(BaseNotificationBottomPanelWindow notification) {
            if (!NotificationsControl.Items.Contains(notification)) {
                buffer.Remove(notification);
                return;
            }
            RemoveNotification(notification);
            var stb = new DoubleAnimation(100, 0, TimeSpan.FromSeconds(0)) { EasingFunction = new PowerEase { EasingMode = EasingMode.EaseInOut } };

            stb.Completed += (tt, aa) => PanelAnimation();
            notification.Opacity = 0;
            notification.BeginAnimation(FrameworkElement.HeightProperty, stb);

        }



        /// <summary>
        /// Fades the item out after a delay, collapses its height, then removes it and refills the
        /// panel.
        /// </summary>
        private void AutoClose(BaseNotificationBottomPanelWindow notification) {
            // Delay grows with position. With the default of 5 s, the second visible item starts
            // fading after 10 s, finishes at 11 s, and collapses by 11.3 s.
            var delay = TimeSpan.FromTicks(AutoCloseDuration.Ticks * NotificationsControl.Items.Count);
            var ts = TimeSpan.FromSeconds(1);

            var opacityDoubleAnimation = new DoubleAnimation(1, 0, ts) { BeginTime = delay };

            Storyboard.SetTarget(opacityDoubleAnimation, notification);
            Storyboard.SetTargetProperty(opacityDoubleAnimation, new PropertyPath(UIElement.OpacityProperty));
            // The height collapse starts only after the one-second fade.
            delay += ts;

            ts = TimeSpan.FromSeconds(0.3);
            var stb = new Storyboard();
            stb.Children.Add(opacityDoubleAnimation);

            var heightDoubleAnimation = new DoubleAnimation(NotificationHeight, 0, ts) { EasingFunction = new PowerEase { EasingMode = EasingMode.EaseInOut }, BeginTime = delay };
            Storyboard.SetTarget(heightDoubleAnimation, notification);
            Storyboard.SetTargetProperty(heightDoubleAnimation, new PropertyPath(FrameworkElement.HeightProperty));
            stb.Children.Add(heightDoubleAnimation);
            // Removal and refill happen on completion. If the item was already removed,
            // nothing happens.
            stb.Completed += (t, a) => {
                if (!NotificationsControl.Items.Contains(notification)) {
                    return;
                }
                RemoveNotification(notification);
                PanelAnimation();
            };
            // Hovering pauses the whole sequence, so the item stays visible while the pointer is
            // over it.
            notification.MouseEnter += (t, a) => stb.Pause();
            notification.MouseLeave += (t, a) => stb.Resume();
            // These handlers build up on the shared ClearEvent and are only invoked by the clear
            // button.
            ClearEvent += (t, a) => { stb.Remove(); };
            stb.Begin();
        }


        /// <summary>
        /// Stops the registered auto-close storyboards first, so none of their completion handlers
        /// runs PanelAnimation on the emptied panel.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            if (ClearEvent != null) {
                EventHandlerHelper.RaiseEvent(ClearEvent, this);
            }
            AllClose();
        }

        private void AllClose() {

            if (NotificationsControl.Items.Count > 0) {
                NotificationsControl.Items.Clear();
            }
            if (buffer.Count > 0) {
                buffer.Clear();
            }
            // Zero height makes AdjustPosition put Top on the working-area bottom before hiding,
            // ready for the next upward growth.
            Height = 0;
            AdjustPosition();
            Hide();

        }
    }
}
