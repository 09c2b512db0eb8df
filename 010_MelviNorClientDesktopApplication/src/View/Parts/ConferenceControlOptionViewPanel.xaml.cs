/*
 * Code-behind for a WPF user control; all visible content and bindings live in its XAML, loaded at
 * construction.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for ConferenceControlOptionViewPanel.xaml
    /// </summary>
    public partial class ConferenceControlOptionViewPanel : UserControl
    {
        public ConferenceControlOptionViewPanel()
        {
            InitializeComponent();
        }
    }
}
