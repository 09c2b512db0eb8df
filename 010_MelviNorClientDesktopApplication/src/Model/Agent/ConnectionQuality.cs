/*
 * Four connection quality levels; None is zero and so the default.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum ConnectionQuality
    {
        None,
        Excellent,
        Good,
        Poor
    }
}
