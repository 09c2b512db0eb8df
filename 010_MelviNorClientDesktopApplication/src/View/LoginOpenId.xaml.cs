/*
 * Login view that hosts an embedded web browser, driven by two dependency properties. Setting Url
 * to a non-empty value navigates the browser. Setting JsHostObject to a non-null value exposes
 * that object to page script as ObjectForScripting. The constructor turns off drop, script error
 * dialogs, browser shortcuts and the browser context menu.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Interaction logic for LoginOpenId.xaml
    /// </summary>
    public partial class LoginOpenId : UserControl
    {
        public static readonly DependencyProperty UrlProperty =
            DependencyProperty.Register("Url", typeof(string), typeof(LoginOpenId));

        public static readonly DependencyProperty JsHostObjectProperty =
            DependencyProperty.Register("JsHostObject", typeof(object), typeof(LoginOpenId));

        public LoginOpenId()
        {
            this.InitializeComponent();

            this.WebBrowser.AllowWebBrowserDrop = false;
            this.WebBrowser.ScriptErrorsSuppressed = true;
            this.WebBrowser.WebBrowserShortcutsEnabled = false;
            this.WebBrowser.IsWebBrowserContextMenuEnabled = false;
        }

        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public object JsHostObject
        {
            get { return GetValue(JsHostObjectProperty); }
            set { SetValue(JsHostObjectProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // A dependency property raises a change only when its value differs, so assigning the
            // same Url again does not reload. A null or empty Url leaves the current page in
            // place.
            if (e.Property == UrlProperty && !string.IsNullOrEmpty(Url))
            {
                WebBrowser.Navigate(Url);
            }
            else if (e.Property == JsHostObjectProperty && JsHostObject != null)
            {
                // A null host object is ignored, so the object set earlier stays in effect.
                WebBrowser.ObjectForScripting = JsHostObject;
            }
        }
    }
}
