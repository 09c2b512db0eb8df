/*
 * Meeting modes; Unknown is zero, so an unset value reads Unknown.
 */
namespace MelviNor.Client.MeetingController.Data
{
    public enum MeetingMode
    {
        Unknown = 0,
        Normal = 1,
        Seminar = 2,
    }
}
