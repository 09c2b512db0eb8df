/*
 * Asks the user an OK/Cancel question carried by a MessageEventArgs, records whether OK was
 * pressed as the reply, and returns the message through its callback.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using MelviNor.Client.Desktop.Application.MVVM;

namespace MelviNor.Client.Desktop.Application.View.TriggerAction
{
    class ConfirmAction : TriggerAction<DependencyObject>
    {
        protected override void Invoke(object parameter)
        {
            MessageEventArgs messageEventArgs = parameter as MessageEventArgs;
            // Any other parameter type is ignored, so no box appears and no callback runs.
            if (messageEventArgs == null) return;
            MessageBoxResult result = MessageBox.Show(messageEventArgs.Message.Body.ToString(), "Caption", MessageBoxButton.OKCancel);
            messageEventArgs.Message.Response = result == MessageBoxResult.OK;
            messageEventArgs.Callback(messageEventArgs.Message);
        }
    }
}
