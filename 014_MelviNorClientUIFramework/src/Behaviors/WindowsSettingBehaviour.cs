/*
 * When attached to a TOWindow whose SaveWindowPosition is set, passes the window and its
 * WindowStateSettings to WindowSettings.SetSave; otherwise attaching does nothing.
 */
using Microsoft.Xaml.Behaviors;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.UIFramework.Behaviors
{
    public class WindowsSettingBehaviour : Behavior<TOWindow>
    {
        protected override void OnAttached()
        {
            if ( AssociatedObject != null && AssociatedObject.SaveWindowPosition )
            {
                WindowSettings.SetSave(AssociatedObject, AssociatedObject.WindowStateSettings);
            }
        }
    }
}
