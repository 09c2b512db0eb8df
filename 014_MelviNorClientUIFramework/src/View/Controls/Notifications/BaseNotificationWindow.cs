/*
 * Abstract WPF base control for notification windows, matching the bottom-panel variant except for
 * its theme file. It exposes an arbitrary body that is kept in the logical tree, two boolean flags
 * that default to true, and a bubbling Closed routed event. Close and the cached CloseCommand only
 * raise that event and leave the reaction to handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MelviNor.Client.UIFramework.View.Controls.Notifications
{
    /// <summary>
    /// With this attribute, content nested inside the element in XAML is assigned to
    /// NotificationBody.
    /// </summary>
    [ContentProperty("NotificationBody")]
    public abstract class BaseNotificationWindow : Control
    {
        private const string PART_DialogBody_ContentPresenter = "PART_DialogBody_ContentPresenter";
        protected ContentPresenter DialogBody_ContentPresenter;

        public static readonly DependencyProperty NotificationBodyProperty;
        public static readonly DependencyProperty IsClosableProperty;
        public static readonly DependencyProperty IsAutoCloseProperty;

        /// <summary>
        /// Each assignment swaps the logical child in the static callback: a non-null old value is
        /// removed first, then a non-null new value is added. Because of this, bindings inside the
        /// body can find this control as their logical parent.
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
        /// Bubble routing means a container can listen once for Closed from all the notifications
        /// inside it.
        /// </summary>
        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent("Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotificationPanelWindow));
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
                // Created lazily and reused on every later read. Executing it calls Close and
                // ignores the parameter.
                if (closeCommand == null)
                {
                    closeCommand = new RelayCommand(p => Close());
                }

                return closeCommand;
            }
        }


        /// <summary>
        /// Registers the dependency properties and the style key a single time for the type, before
        /// any instance exists.
        /// </summary>
        static BaseNotificationWindow()
        {
            NotificationBodyProperty = DependencyProperty.Register("NotificationBody",
                typeof(object),
                typeof(BaseNotificationWindow),
                new PropertyMetadata((o, e) =>
                {
                    var window = o as BaseNotificationWindow;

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

            // Both flags start as true unless they are set explicitly.
            IsClosableProperty = DependencyProperty.Register("IsClosable", typeof(bool), typeof(BaseNotificationWindow), new PropertyMetadata(true));
            IsAutoCloseProperty = DependencyProperty.Register("IsAutoClose", typeof(bool), typeof(BaseNotificationWindow), new PropertyMetadata(true));


            // The implicit style is looked up by the BaseNotificationWindow type key, which
            // supplies the template to derived controls that keep this key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseNotificationWindow), new FrameworkPropertyMetadata(typeof(BaseNotificationWindow)));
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
        /// Because the constructor is protected, only subclasses can create instances.
        /// </summary>
        protected BaseNotificationWindow()
        {
            Initialize();
        }



        private void Initialize()
        {
            // Adds a newly loaded theme dictionary from the UIFramework assembly to this
            // instance's Resources on every construction.
            this.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri(@"pack://application:,,,/UIFramework;component/Themes/Notifications/BaseNotificationWindow.xaml")
            });
        }

        #region Methods
        public void Close()
        {
            // Raising Closed is the only effect of this call. Visibility and removal are left to
            // whoever handles the event.
            RoutedEventArgs args = new RoutedEventArgs(ClosedEvent);
            this.RaiseEvent(args);
        }
        #endregion
    }
}
