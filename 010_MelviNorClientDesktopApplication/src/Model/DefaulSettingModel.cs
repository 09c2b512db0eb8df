/*
 * Implements ISettingModel with placeholder behaviour: each operation only writes its own name to
 * the console, and no settings are read, saved or applied.
 */
using System;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class DefaulSettingModel : ISettingModel
    {
        public DefaulSettingModel()
        {
            NotConnectedDeviceCheckEvent?.Invoke(this, EventArgs.Empty);
            OnConferenceActiveChanged?.Invoke(this, false);
        }

        /// <summary>
        /// Each of these methods only writes its name to standard output, so callers get no result
        /// and no error back.
        /// </summary>
        public void Prepare() { Console.WriteLine("Prepare"); }
        public void DeleteEventHandle() { Console.WriteLine("DeleteEventHandle"); }
        public void SetManualSetting(ManualSettingInfoArgs info) { Console.WriteLine("SetManualSetting"); }
        public void SaveNetworkSettings() { Console.WriteLine("SaveNetworkSettings"); }
        public void OpenCameraSetup() { Console.WriteLine("OpenCameraSetup"); }
        public void SaveManualAdjustmentSetting() { Console.WriteLine("SaveManualAdjustmentSetting"); }

        public event EventHandler NotConnectedDeviceCheckEvent;
        /// <summary>
        /// Plain auto-property: assigning it does not raise OnConferenceActiveChanged.
        /// </summary>
        public bool ConferenceActive { get; set; }
        public event EventHandler<bool> OnConferenceActiveChanged;
    }
}
