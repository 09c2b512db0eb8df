/*
 * Final wizard step that shows a caller-supplied message with only the Close button, whose command
 * raises RequestClose without cancelling or ending the test.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.ViewModel.ECTestState
{
    public class ECTestStateCanceledViewModel : ECTestStateViewModel
    {
        public ECTestStateCanceledViewModel(string message, ECControlModel ecControlModel)
            : base(ecControlModel)
        {
            WizardMessage = message;
            IsShowCloseButton = true;
        }
    }
}
