/*
 * Toolbar modes: Floating at zero, then Dock and ScreenShare.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum ToolbarMode
    {
        Floating,
        Dock,
        ScreenShare
    }
}
