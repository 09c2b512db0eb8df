using System;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// A view model's request that its dialog close, with the result the dialog returns.
    /// </summary>
    public class CloseEventArgs : EventArgs
    {
        public CloseEventArgs(bool? dialogResult)
        {
            DialogResult = dialogResult;
        }

        public bool? DialogResult { get; private set; }
    }
}
