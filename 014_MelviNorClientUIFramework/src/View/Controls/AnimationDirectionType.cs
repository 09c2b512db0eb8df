/*
 * Internal set of four direction values, numbered 0 to 3 implicitly.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    internal enum AnimationDirectionType
    {
        Right2Left,
        Left2Right,
        Top2Bottom,
        Bottom2Top,
    }
}
