/*
 * Five theme choices; Adapt is value 0 and therefore the default.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum FlyoutTheme
    {
        Adapt,
        Inverse,
        Dark,
        Light,
        Accent,
    }
}
