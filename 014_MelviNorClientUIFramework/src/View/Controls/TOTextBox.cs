using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// The framework's text box; TOEmailTextBox and the program's inputs derive from it.
    /// </summary>
    public class TOTextBox : TextBox
    {
    }
}
