/*
 * Six chat tab groupings, from All at zero to NoMessages at five.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum ChatTabGroupings
    {
        All,
        Pinned,
        Selected,
        Unread,
        Read,
        NoMessages
    }
}
