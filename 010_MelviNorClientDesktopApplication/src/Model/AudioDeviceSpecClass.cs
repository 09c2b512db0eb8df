using System.Xml;
using System.Xml.Serialization;
using MelviNor.Client.VoicemeetingManaged;
using VideoInformation;


namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Root element for the XML list of per-device audio filter options; each entry is matched by
    /// DeviceName.
    /// </summary>
    public class AudioDeviceSpecClass
    {
        public AudioDeviceSpec[] AudioDeviceSpecList;

    }
    public class AudioDeviceSpec
    {



        /// <summary>
        /// Serialized as an XML attribute rather than a child element, so existing files must keep
        /// that shape.
        /// </summary>
        [XmlAttribute("DeviceName")]
        public string DeviceName;
        public bool EchoCancel;
        public VoicemeetingManaged.BoolPlusSelectable AdjustMicLevel;
        public bool MicAnalogLevelControl;
        public bool MicHP;
        public NoiseSuppressionLevel NSLevel;
        public VoicemeetingManaged.BoolPlusSelectable SpeakerAgc;
        public VoicemeetingManaged.BoolPlusSelectable RNNoise;
   

        /// <summary>
        /// Derived only from MicAnalogLevelControl: true gives AnalogAdaptive, false gives Off.
        /// </summary>
        public VoicemeetingManaged.AgcMode MicAgcMode
        {
            get
            {
                if (MicAnalogLevelControl) return VoicemeetingManaged.AgcMode.AnalogAdaptive;
                else return VoicemeetingManaged.AgcMode.Off;
            }
        }

        /// <summary>
        /// True for every level except SelectDefault, so an explicit level turns suppression on.
        /// </summary>
        public bool NoiseSuppression
        {
            get
            {
                return NSLevel != VoicemeetingManaged.NoiseSuppressionLevel.SelectDefault;
            }
        }

        /// <summary>
        /// No and Yes are fixed by the device entry; Selectable defers to the user's saved
        /// SpeakerAgc setting. Any other value reads as off.
        /// </summary>
        public bool SpeakerAgcValue
        {
            get
            {
                switch (this.SpeakerAgc)
                {
                    case VoicemeetingManaged.BoolPlusSelectable.No:
                        return false;
                    case VoicemeetingManaged.BoolPlusSelectable.Yes:
                        return true;
                    case VoicemeetingManaged.BoolPlusSelectable.Selectable:
                        return Properties.Settings.Default.SpeakerAgc;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Same three-way rule as SpeakerAgcValue, backed by the saved RNNoise setting.
        /// </summary>
        public bool RNNoiseValue
        {
            get
            {
                switch (this.RNNoise)
                {
                    case VoicemeetingManaged.BoolPlusSelectable.No:
                        return false;
                    case VoicemeetingManaged.BoolPlusSelectable.Yes:
                        return true;
                    case VoicemeetingManaged.BoolPlusSelectable.Selectable:
                        return Properties.Settings.Default.RNNoise;
                    default:
                        return false;
                }
            }
        }


        /// <summary>
        /// Unlike NoiseSuppression, this never yields SelectDefault, so the engine always gets a
        /// concrete level.
        /// </summary>
        public VoicemeetingManaged.NoiseSuppressionLevel NSLevelValue
        {
            get
            {
                // PC用 騒音抑制ユーザ設定無し。デフォルトのレベルに上書き
                if (this.NSLevel == VoicemeetingManaged.NoiseSuppressionLevel.SelectDefault)
                {
                    return VoicemeetingManaged.NoiseSuppressionLevel.Level40db;
                }
                return this.NSLevel;
            }
        }

        /// <summary>
        /// Same three-way rule, backed by the saved MicAgc setting.
        /// </summary>
        public bool MicAgcValue
        {
            get
            {
                switch (this.AdjustMicLevel)
                {
                    case VoicemeetingManaged.BoolPlusSelectable.No:
                        return false;
                    case VoicemeetingManaged.BoolPlusSelectable.Yes:
                        return true;
                    case VoicemeetingManaged.BoolPlusSelectable.Selectable:
                        return Properties.Settings.Default.MicAgc;
                    default:
                        return false;
                }
            }
        }

        public AudioFilterSettings ToAudioFilterSettings()
        {
            // Passes the raw NSLevel, not NSLevelValue, so SelectDefault reaches the engine
            // unchanged here.
            return new AudioFilterSettings(EchoCancel, MicAgcValue, NSLevel, MicHP, RNNoiseValue, SpeakerAgcValue);
        }

        /// <summary>
        /// Reverse mapping: booleans become Yes or No, never Selectable, so a round trip drops any
        /// deferral to user settings.
        /// </summary>
        public static AudioDeviceSpec Create(AudioFilterSettings settings)
        {
            var spec = new AudioDeviceSpec
            {
                EchoCancel = settings.EC,
                AdjustMicLevel = settings.MicAgc ? BoolPlusSelectable.Yes : BoolPlusSelectable.No,
                MicAnalogLevelControl = settings.MicAgc,
                NSLevel = settings.NS,
                MicHP = settings.HP,
                RNNoise = settings.RNNoise ? BoolPlusSelectable.Yes : BoolPlusSelectable.No,
                SpeakerAgc = settings.SpeakerAgc ? BoolPlusSelectable.Yes : BoolPlusSelectable.No,
            };
            return spec;
        }
    }
}
