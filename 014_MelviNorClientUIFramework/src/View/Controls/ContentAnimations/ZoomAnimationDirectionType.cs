/*
 * ZoomIn (0) or ZoomOut (1); an unset value is ZoomIn.
 */
namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
    /// <summary>
    /// 縮放動畫方向類型
    /// </summary>
    public enum ZoomAnimationDirectionType
    {
        ZoomIn,
        ZoomOut,
    }
}
