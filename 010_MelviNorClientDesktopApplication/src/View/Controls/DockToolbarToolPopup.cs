using System.Windows.Controls.Primitives;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// The popup a docked toolbar opens for a tool's options (pen colour and width, shapes...).
    /// TOInkCanvas tells it by its type: focus or mouse capture moving into it does not end the
    /// canvas's current edit.
    /// </summary>
    public class DockToolbarToolPopup : Popup
    {
    }
}
