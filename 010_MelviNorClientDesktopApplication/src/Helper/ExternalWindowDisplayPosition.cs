namespace MelviNor.Client.Desktop.Application.Helper
{
    /// <summary>
    /// The side of the requesting control on which an external window is placed.
    /// </summary>
    public enum ExternalWindowDisplayPosition
    {
        Left,
        Right
    }
}
