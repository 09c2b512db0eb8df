/*
 * Code-behind for a WPF user control; its content comes entirely from XAML, loaded in the
 * constructor.
 */
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// Interaction logic for FootnoteContentView.xaml
    /// </summary>
    public partial class FootnoteContentView : UserControl
    {
        public FootnoteContentView()
        {
            InitializeComponent();
        }
    }
}
