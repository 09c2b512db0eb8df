/*
 * WPF user control whose code here only loads the layout defined in its XAML markup.
 */
using System.Windows.Controls;

using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Interaction logic for SearchAndAddUsersControl.xaml
    /// </summary>
    public partial class SearchAndAddUsersControl : UserControl
    {
        public SearchAndAddUsersControl()
        {
            // Builds the control tree from the markup; without this call the control shows
            // nothing.
            InitializeComponent();
        }
    }
}
