namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Whether the participants of a meeting may chat.
    /// </summary>
    public enum ChatControlAction
    {
        On,
        Off
    }
}
