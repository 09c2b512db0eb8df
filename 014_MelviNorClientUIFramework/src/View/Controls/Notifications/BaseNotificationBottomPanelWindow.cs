/*
 * Abstract WPF control that serves as the base for bottom-panel notifications. It holds arbitrary
 * notification content, two boolean flags that default to true, and a bubbling Closed routed
 * event. A callback on the content property keeps the current body in this control's logical tree.
 * Closing is only signalled, by raising Closed either from Close or from the lazily built
 * CloseCommand, and handlers decide what actually happens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MelviNor.Client.UIFramework.View.Controls.Notifications
{
    /// <summary>
    /// This attribute lets child content written in XAML go straight into NotificationBody without
    /// naming the property.
    /// </summary>
    [ContentProperty("NotificationBody")]
    public abstract class BaseNotificationBottomPanelWindow : Control
    {
        private const string PART_DialogBody_ContentPresenter = "PART_DialogBody_ContentPresenter";
        protected ContentPresenter DialogBody_ContentPresenter;
        
        public static readonly DependencyProperty NotificationBodyProperty;
        public static readonly DependencyProperty IsClosableProperty;
        public static readonly DependencyProperty IsAutoCloseProperty;

        /// <summary>
        /// Setting this runs the callback registered in the static constructor. It detaches the old
        /// value from the logical tree before attaching the new one, so replacing the body leaves a
        /// single logical child; setting null only detaches.
        /// </summary>
        public object NotificationBody
        {
            get {  return GetValue(NotificationBodyProperty); }
            set { SetValue(NotificationBodyProperty, value); }
        }

        public bool IsAutoClose
        {
            get { return (bool)GetValue(IsAutoCloseProperty); }
            set { SetValue(IsAutoCloseProperty, value); }
        }

        public bool IsClosable
        {
            get { return (bool)GetValue(IsClosableProperty); }
            set { SetValue(IsClosableProperty, value); }
        }

        /// <summary>
        /// Bubble routing lets a handler attached to any ancestor element receive Closed from this
        /// control.
        /// </summary>
        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent("Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotificationBottomPanelWindow));
        public event RoutedEventHandler Closed
        {
            add { AddHandler(ClosedEvent, value); }
            remove { RemoveHandler(ClosedEvent, value); }
        }

        private System.Windows.Input.ICommand closeCommand;
        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                // The command is built on first read and then cached, so every binding gets the
                // same instance. Its parameter is ignored.
                if (closeCommand == null)
                {
                    closeCommand = new RelayCommand(p => Close());
                }

                return closeCommand;
            }
        }


        /// <summary>
        /// Runs once before the first instance is created, so all three properties and the style
        /// key are registered before any derived constructor reads them.
        /// </summary>
        static BaseNotificationBottomPanelWindow()
        {
            NotificationBodyProperty = DependencyProperty.Register("NotificationBody",
                typeof(object),
                typeof(BaseNotificationBottomPanelWindow),
                new PropertyMetadata((o, e) =>
                {
                    var window = o as BaseNotificationBottomPanelWindow;

                    if (window != null)
                    {
                        if (e.OldValue != null)
                        {
                            window.RemoveLogicalChild(e.OldValue);
                        }

                        if (e.NewValue != null)
                        {
                            window.AddLogicalChild(e.NewValue);
                        }
                    }
                }));

            // When XAML does not set them, IsClosable and IsAutoClose both read as true.
            IsClosableProperty = DependencyProperty.Register("IsClosable", typeof(bool), typeof(BaseNotificationBottomPanelWindow), new PropertyMetadata(true));
            IsAutoCloseProperty = DependencyProperty.Register("IsAutoClose", typeof(bool), typeof(BaseNotificationBottomPanelWindow), new PropertyMetadata(true));
            

            // Overriding the default style key makes WPF look up the implicit style keyed by this
            // base type, so derived classes share its template unless they override the key again.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseNotificationBottomPanelWindow), new FrameworkPropertyMetadata(typeof(BaseNotificationBottomPanelWindow)));
        }

        /// <summary>
        /// Идентификатор
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Время создания в ms
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// The constructor is protected, so instances can only come from derived types.
        /// </summary>
        protected BaseNotificationBottomPanelWindow()
        {
            Initialize();
        }



        private void Initialize()
        {
            // Every instance merges its own ResourceDictionary loaded from the UIFramework theme
            // file, so resources defined there resolve for this control and its body.
            this.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri(@"pack://application:,,,/UIFramework;component/Themes/Notifications/BaseNotificationBottomPanelWindow.xaml")
            });
        }

        #region Methods
        public void Close()
        {
            // This only raises Closed on this control, where it bubbles upward. The control stays
            // in place until some handler removes or hides it.
            RoutedEventArgs args = new RoutedEventArgs(ClosedEvent);
            this.RaiseEvent(args);
        }
        #endregion
    }
}
