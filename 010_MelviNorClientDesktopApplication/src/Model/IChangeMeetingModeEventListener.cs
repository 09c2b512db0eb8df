namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The meeting mode (normal or seminar), the request to change it and its notification.
    /// </summary>
    internal interface IChangeMeetingModeEventListener
    {
    }
}
