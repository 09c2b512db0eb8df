/*
 * Note control sides: Client at zero and MeetingController at one.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum NoteControlType
    {
        Client,
        MeetingController
    }
}
