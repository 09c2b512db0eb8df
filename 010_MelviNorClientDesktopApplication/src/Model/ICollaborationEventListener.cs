namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Collaboration mode of a meeting: while it is on, participants other than the presenter may
    /// draw, point and edit whiteboard pages.
    /// </summary>
    internal interface ICollaborationEventListener
    {
    }
}
