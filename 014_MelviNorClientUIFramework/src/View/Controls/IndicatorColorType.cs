/*
 * Four indicator colors, Green (0) to Gray (3); the default is Green.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum IndicatorColorType
    {
        Green,
        Yellow,
        Red,
        Gray,
    }
}
