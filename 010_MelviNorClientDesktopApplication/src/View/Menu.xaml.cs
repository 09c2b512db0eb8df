namespace MelviNor.Client.Desktop.Application.View
{
    using System.Windows;
    using MelviNor.Client.Desktop.Application.View.Controls;
    
    /// <summary>
    /// Menu.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Menu : BaseMenuControl
    {
        /// <summary>
        /// Menu behaviour comes from BaseMenuControl and the XAML, not from this class.
        /// </summary>
        public Menu()
        {
            this.InitializeComponent();
        }
    }
}
