namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The kind of audio/video conference a meeting offers. Unknown stands for a value the
    /// client does not know.
    /// </summary>
    public enum ConferenceType
    {
        Unknown,
        Vidyo,
        Voice,
        NoCTI
    }
}
