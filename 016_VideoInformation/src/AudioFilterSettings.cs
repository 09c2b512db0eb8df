using MelviNor.Client.VoicemeetingManaged;

namespace VideoInformation
{
    /// <summary>
    /// The audio filters the information window edits and applies: echo cancel, microphone AGC,
    /// noise suppression level, high-pass filter, RNNoise and speaker AGC.
    /// </summary>
    public class AudioFilterSettings
    {
        public AudioFilterSettings()
        {
        }

        public AudioFilterSettings(bool ec, bool micAgc, NoiseSuppressionLevel ns, bool hp, bool rnNoise, bool speakerAgc)
        {
            EC = ec;
            MicAgc = micAgc;
            NS = ns;
            HP = hp;
            RNNoise = rnNoise;
            SpeakerAgc = speakerAgc;
        }

        public bool EC { get; set; }

        public bool MicAgc { get; set; }

        public NoiseSuppressionLevel NS { get; set; }

        public bool HP { get; set; }

        public bool RNNoise { get; set; }

        public bool SpeakerAgc { get; set; }

        public AudioFilterSettings Clone()
        {
            return (AudioFilterSettings)MemberwiseClone();
        }
    }
}
