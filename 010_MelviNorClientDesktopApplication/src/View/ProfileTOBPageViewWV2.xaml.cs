/*
 * A user control that declares two bindable dependency properties, a string Url and an object
 * JsHostObject, whose wrappers only read and write the dependency property store, while the
 * constructor loads the control's XAML.
 */
namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// ProfileTOBPageViewWV2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProfileTOBPageViewWV2 : UserControl
    {
        /// <summary>
        /// No metadata is given, so Url defaults to null, and the registered name must stay equal
        /// to the wrapper's name for XAML and bindings to find it.
        /// </summary>
        public static readonly DependencyProperty UrlProperty = DependencyProperty.Register("Url", typeof(string), typeof(ProfileTOBPageViewWV2));

        /// <summary>
        /// WebView2 URL Path 설정
        /// </summary>
        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public static readonly DependencyProperty JsHostObjectProperty = DependencyProperty.Register(nameof(JsHostObject), typeof(object), typeof(ProfileTOBPageViewWV2));

        public object JsHostObject
        {
            get { return GetValue(JsHostObjectProperty); }
            set { SetValue(JsHostObjectProperty, value); }
        }


        public ProfileTOBPageViewWV2()
        {           
            this.InitializeComponent();
        }     
    }
}
