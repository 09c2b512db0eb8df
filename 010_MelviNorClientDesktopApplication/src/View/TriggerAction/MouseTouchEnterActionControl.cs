/*
 * Target controls: MainMenu at zero and SettingsFlyout at one.
 */
namespace MelviNor.Client.Desktop.Application.View.TriggerAction
{
    public enum MouseTouchEnterActionControl
    {
        MainMenu,
        SettingsFlyout
    }
}
