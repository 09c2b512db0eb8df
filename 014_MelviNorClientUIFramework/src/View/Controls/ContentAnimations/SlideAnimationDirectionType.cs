/*
 * Eight slide directions: four along one axis with values 0–3, then four diagonal ones with values
 * 4–7.
 */
namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
    /// <summary>
    /// 方塊動畫方向類型
    /// </summary>
    public enum SlideAnimationDirectionType
    {
        Right2Left,
        Left2Right,
        Top2Bottom,
        Bottom2Top,
        LeftTop2RightBottom,
        LeftBottom2RightTop,
        RightTop2LeftBottom,
        RightBottom2LeftTop,
    }
}
