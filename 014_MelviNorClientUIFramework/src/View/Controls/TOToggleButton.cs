using System.Windows.Controls.Primitives;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// The framework's toggle button.
    /// </summary>
    public class TOToggleButton : ToggleButton
    {
    }
}
