namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows.Controls;

    /// <summary>
    /// ProfileEditView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProfileEditView : UserControl
    {
        /// <summary>
        /// The edit page has no code-behind logic, only what its XAML loads.
        /// </summary>
        public ProfileEditView()
        {
            InitializeComponent();
        }
    }
}
