/*
 * Three bookmark list kinds; Meeting is zero, so it is the default.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum BookmarkListType
    {
        Meeting,
        Facilitator,
        Personal
    }
}
