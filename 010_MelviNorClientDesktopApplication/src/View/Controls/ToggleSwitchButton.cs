using System.Windows.Controls.Primitives;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// An on/off switch (MeetingKeyPanelViewControl's PART_SecurityCodeToggle), shown as a plain
    /// toggle button.
    /// </summary>
    public class ToggleSwitchButton : ToggleButton
    {
    }
}
