/*
 * Play states; None is last at three, so the default is Play.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum MediaPlayState
    {
        Play,
        Pause,
        TitleEnd,
        None
    }
}
