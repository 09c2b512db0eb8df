/*
 * Two placement choices, Inside (0) and Outside (1); unset means Inside.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum AdornerPlacement
    {
        Inside,
        Outside,
    }
}
