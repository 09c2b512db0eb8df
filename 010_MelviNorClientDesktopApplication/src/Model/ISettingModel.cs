/*
 * Settings contract: prepare, apply manual settings, save network and manual adjustment settings,
 * open camera setup and remove handlers; it exposes ConferenceActive alongside an
 * OnConferenceActiveChanged event.
 */
using System;
using VideoInformation;

namespace MelviNor.Client.Desktop.Application.Model
{
    public interface ISettingModel
    {
        void Prepare();
        void DeleteEventHandle();
        void SetManualSetting(ManualSettingInfoArgs info);
        void SaveNetworkSettings();
        void SaveManualAdjustmentSetting();
        bool ConferenceActive { get; set; }
        void OpenCameraSetup();

        event EventHandler NotConnectedDeviceCheckEvent;
        event EventHandler<bool> OnConferenceActiveChanged;
    }
}
