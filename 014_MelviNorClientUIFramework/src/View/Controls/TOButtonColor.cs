/*
 * Two color choices, Blue (0) and Orange (1); the default is Blue.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum TOButtonColor
    {
        Blue,
        Orange,
    }
}
