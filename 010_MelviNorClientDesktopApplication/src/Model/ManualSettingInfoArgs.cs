/*
 * Event data carrying a manual network or proxy setting: whether it applies, the selected option,
 * and address and port as strings.
 */
using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class ManualSettingInfoArgs : EventArgs
    {
        public bool IsManualSetting { get; set; }
        public bool IsAlwaysUseProxySetting { get; set; }
        public int SelectedManualNetworkSetting { get; set; }
        public string NetworkAddress { get; set; }
        public string NetworkPort { get; set; }

        public ManualSettingInfoArgs()
        {
        }
    }
}
