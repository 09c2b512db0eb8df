/*
 * Holds advanced audio settings as seven independent read-write properties with no validation, so
 * any combination can be stored.
 */
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public class AdvanceAudioSettingsValueHolder
    {
        public bool AutoSetting { get; set; }
        public bool EchoCancel { get; set; }
        public bool MicAnalogLevelControl { get; set; }
        public bool AdjustMicLevel { get; set; }
        /// <summary>
        /// Until assigned, both enum properties hold their type's zero value.
        /// </summary>
        public NoiseFilterType NoiseFilterType { get; set; }
        public NoiseSuppressionLevel NoiseSuppressionLevel { get; set; }
        public bool AdjustSpeakerSound { get; set; }
    }
}
