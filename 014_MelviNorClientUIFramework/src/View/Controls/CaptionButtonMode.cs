/*
 * Normal (0) or Toggle (1); an unassigned value means Normal.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public enum CaptionButtonMode
    {
        Normal,
        Toggle,
    }
}
