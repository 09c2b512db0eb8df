/*
 * Event arguments carrying a detected device's name and its VoiceDeviceCapability; both are set
 * once in the constructor and cannot be changed by other classes.
 */
using System;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.QUATELIOControl.Model
{
    public class QUATELIODeviceDetectEventArgs : EventArgs
    {
        public QUATELIODeviceDetectEventArgs( String deviceName, VoiceDeviceCapability capability)
        {
            this.deviceName = deviceName;
            this.capability = capability;
        }

        public String deviceName { get; private set; }
        public VoiceDeviceCapability capability { get; private set; }
    }
}
