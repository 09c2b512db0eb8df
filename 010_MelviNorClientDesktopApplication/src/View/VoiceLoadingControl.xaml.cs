/*
 * Loads the control's XAML-defined content and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Interaction logic for VoiceLoadingControl.xaml
    /// </summary>
    public partial class VoiceLoadingControl : UserControl
    {
        public VoiceLoadingControl()
        {
            InitializeComponent();
        }
    }
}
