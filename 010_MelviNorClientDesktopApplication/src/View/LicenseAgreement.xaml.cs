namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows.Controls;

    /// <summary>
    /// LicenseAgreement.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LicenseAgreement : UserControl
    {
        /// <summary>
        /// The agreement screen has no code-behind behaviour, only the XAML it loads.
        /// </summary>
        public LicenseAgreement()
        {
            this.InitializeComponent();
        }
    }
}
