/*
 * Closes the window containing the element this trigger action is attached to, whenever the
 * trigger fires.
 */
using System.Windows;

using Microsoft.Xaml.Behaviors;

namespace MelviNor.Client.Desktop.Application.View.TriggerAction
{
    class CloseWindowAction : TriggerAction<DependencyObject>
    {
        protected override void Invoke(object parameter)
        {
            System.Windows.Window.GetWindow(AssociatedObject).Close();
        }
    }
}
