/*
 * Media operations; Play and Pause take implicit values 1 and 2.
 */
namespace MelviNor.Client.MeetingController
{
    public enum MediaOperation
    {
        Unknown = 0,
        Play,
        Pause,
    }
}
