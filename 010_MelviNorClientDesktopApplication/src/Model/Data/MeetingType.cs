/*
 * Meeting kinds; Informal is zero and thus the default.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum MeetingType
    {
        Informal,
        Formal
    }
}
