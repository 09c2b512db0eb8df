namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// How a guest invited by a meeting key may join: with the application, in a browser, or
    /// either. It is sent to the server in lower case.
    /// </summary>
    public enum ClientTypeMeetingKey
    {
        All,
        App,
        Browser
    }
}
