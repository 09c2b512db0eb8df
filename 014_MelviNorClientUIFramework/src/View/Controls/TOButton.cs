using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// The framework's push button.
    /// </summary>
    public class TOButton : Button
    {
    }
}
