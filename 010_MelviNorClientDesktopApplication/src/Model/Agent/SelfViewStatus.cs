/*
 * Self-view sizes; Off is zero, so it is the default value.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum SelfViewStatus
    {
        Off,
        Small,
        Large
    }
}
