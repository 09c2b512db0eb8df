// Plain stand-in for Microsoft.DwayneNeed (package not served): the decorator that lays WPF content
// and a hosted window (a browser) over each other. Redirecting the hosted window into a bitmap is
// rendering work this stand-in does not do: it keeps the chosen mode and shows its child as it is.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.DwayneNeed.Interop
{
    /// <summary>
    /// How the decorator treats hosted windows below it.
    /// </summary>
    public enum AirspaceMode
    {
        /// <summary>Hosted windows are left alone.</summary>
        None,
        /// <summary>Hosted windows are shown as regular windows.</summary>
        Regular,
        /// <summary>Hosted windows are shown through a bitmap of their content.</summary>
        UseBitmap,
        /// <summary>The decorator chooses as it sees fit.</summary>
        Auto,
    }

    /// <summary>
    /// Hosts one child element; AirspaceMode tells how hosted windows inside it are shown.
    /// </summary>
    public class AirspaceDecorator : Decorator
    {
        public static readonly DependencyProperty AirspaceModeProperty =
            DependencyProperty.Register("AirspaceMode", typeof(AirspaceMode), typeof(AirspaceDecorator),
                new FrameworkPropertyMetadata(AirspaceMode.None));

        public AirspaceMode AirspaceMode
        {
            get { return (AirspaceMode)GetValue(AirspaceModeProperty); }
            set { SetValue(AirspaceModeProperty, value); }
        }
    }
}
