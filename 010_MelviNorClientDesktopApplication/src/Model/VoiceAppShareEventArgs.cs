using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Raised when an application share starts or stops. The handle is the shared window (zero
    /// for a desktop share or when the share stops); the on/off state itself is read from
    /// VoiceControlModel.IsShareOn.
    /// </summary>
    public class VoiceAppShareEventArgs : EventArgs
    {
        public IntPtr handle { get; private set; }

        public VoiceAppShareEventArgs(IntPtr handle)
        {
            this.handle = handle;
        }
    }
}
