// Stand-in for WPF's System.Windows.Visibility (PresentationCore) under Mono: same values and
// underlying type, nothing else.
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
