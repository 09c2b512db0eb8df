/*
 * Video panel hosts: MainWindow at zero and ExternalWindow at one.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum VideoPanelParentWindowType
    {
        MainWindow,
        ExternalWindow
    }
}
