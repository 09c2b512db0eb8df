/*
 * Holds per-device audio processing settings and turns them into the effective values the audio
 * filter uses. Three switches (AdjustMicLevel, SpeakerAgc and RNNoise) have three states: True and
 * False are fixed, while Selectable is resolved on each read from the user's saved
 * Properties.Settings.Default. ToAudioFilterSettings gathers those resolved values into an
 * AudioFilterSettings, and Create builds a spec back from one.
 */
using System.Xml;
using System.Xml.Serialization;
using MelviNor.Client.VoicemeetingManaged;
using VideoInformation;


namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Wrapper that holds the device list as an array, which is null until assigned.
    /// </summary>
    public class AudioDeviceSpecClass
    {
        public AudioDeviceSpec[] AudioDeviceSpecList;

    }
    public class AudioDeviceSpec
    {



        /// <summary>
        /// When serialized with XmlSerializer, this field is written as an attribute named
        /// DeviceName, while the other public fields become child elements.
        /// </summary>
        [XmlAttribute("DeviceName")]
        public string DeviceName;
        public bool EchoCancel;
        public VoicemeetingManaged.BoolPlusSelectable AdjustMicLevel;
        public bool MicAnalogLevelControl;
        public bool MicHP;
        /// <summary>
        /// SelectDefault here means no level was chosen, and both NoiseSuppression and NSLevelValue
        /// test for it.
        /// </summary>
        public NoiseSuppressionLevel NSLevel;
        public VoicemeetingManaged.BoolPlusSelectable SpeakerAgc;
        public VoicemeetingManaged.BoolPlusSelectable RNNoise;
        public NoiseFilterType NoiseFilterType;
   

        /// <summary>
        /// Derived only from MicAnalogLevelControl: true gives kAdaptiveAnalog, false gives
        /// kAdaptiveDigital.
        /// </summary>
        public VoicemeetingManaged.AgcMode MicAgcMode
        {
            get
            {
                if (MicAnalogLevelControl) return VoicemeetingManaged.AgcMode.kAdaptiveAnalog;
                else return VoicemeetingManaged.AgcMode.kAdaptiveDigital;
            }
        }

        /// <summary>
        /// True for any level other than SelectDefault, so an explicit level such as Level40db
        /// reads as suppression on.
        /// </summary>
        public bool NoiseSuppression
        {
            get
            {
                return NSLevel != VoicemeetingManaged.NoiseSuppressionLevel.SelectDefault;
            }
        }

        /// <summary>
        /// False and True are fixed by the device entry; Selectable defers to the user's saved
        /// SpeakerAgc setting. Any other value reads as off.
        /// </summary>
        public bool SpeakerAgcValue
        {
            get
            {
                switch (this.SpeakerAgc)
                {
                    case VoicemeetingManaged.BoolPlusSelectable.False:
                        return false;
                    case VoicemeetingManaged.BoolPlusSelectable.True:
                        return true;
                    case VoicemeetingManaged.BoolPlusSelectable.Selectable:
                        return Properties.Settings.Default.SpeakerAgc;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Same rule as SpeakerAgcValue, with Selectable read from the saved RNNoise setting.
        /// </summary>
        public bool RNNoiseValue
        {
            get
            {
                switch (this.RNNoise)
                {
                    case VoicemeetingManaged.BoolPlusSelectable.False:
                        return false;
                    case VoicemeetingManaged.BoolPlusSelectable.True:
                        return true;
                    case VoicemeetingManaged.BoolPlusSelectable.Selectable:
                        return Properties.Settings.Default.RNNoise;
                    default:
                        return false;
                }
            }
        }


        public VoicemeetingManaged.NoiseSuppressionLevel NSLevelValue
        {
            get
            {
                // PC用 騒音抑制ユーザ設定無し。デフォルトのレベルに上書き
                if (this.NSLevel == VoicemeetingManaged.NoiseSuppressionLevel.SelectDefault)
                {
                    return VoicemeetingManaged.NoiseSuppressionLevel.Level40db;
                }
                // Any explicit level passes through unchanged.
                return this.NSLevel;
            }
        }

        /// <summary>
        /// Resolved from AdjustMicLevel, not from MicAnalogLevelControl, and Selectable reads the
        /// saved MicAgc setting. MicAgcMode is decided separately.
        /// </summary>
        public bool MicAgcValue
        {
            get
            {
                switch (this.AdjustMicLevel)
                {
                    case VoicemeetingManaged.BoolPlusSelectable.False:
                        return false;
                    case VoicemeetingManaged.BoolPlusSelectable.True:
                        return true;
                    case VoicemeetingManaged.BoolPlusSelectable.Selectable:
                        return Properties.Settings.Default.MicAgc;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// NSLevel is passed as stored, so a SelectDefault entry is not replaced by Level40db here.
        /// The three switches are passed already resolved, so Selectable picks up the user settings
        /// as they are at the moment of this call.
        /// </summary>
        public AudioFilterSettings ToAudioFilterSettings()
        {
            return new AudioFilterSettings(EchoCancel, MicAgcValue, NSLevel, MicHP, RNNoiseValue, SpeakerAgcValue);
        }

        /// <summary>
        /// Reverse mapping: booleans become True or False, never Selectable, so a round trip drops any
        /// deferral to user settings.
        /// </summary>
        public static AudioDeviceSpec Create(AudioFilterSettings settings)
        {
            // MicAnalogLevelControl copies MicAgc, so a spec built here reports kAdaptiveAnalog
            // from MicAgcMode whenever mic AGC was on. DeviceName and NoiseFilterType are not set
            // and keep their default values.
            var spec = new AudioDeviceSpec
            {
                EchoCancel = settings.EC,
                AdjustMicLevel = settings.MicAgc ? BoolPlusSelectable.True : BoolPlusSelectable.False,
                MicAnalogLevelControl = settings.MicAgc,
                NSLevel = settings.NS,
                MicHP = settings.HP,
                RNNoise = settings.RNNoise ? BoolPlusSelectable.True : BoolPlusSelectable.False,
                SpeakerAgc = settings.SpeakerAgc ? BoolPlusSelectable.True : BoolPlusSelectable.False,
            };
            return spec;
        }
    }
}
