/*
 * Code-behind for a XAML-defined part; its constructor only loads the generated markup through
 * InitializeComponent.
 */
namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// ErrorListMultipleMeetingCreate.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorListMultipleMeetingCreate
    {
        public ErrorListMultipleMeetingCreate()
        {
            InitializeComponent();
        }
    }
}
