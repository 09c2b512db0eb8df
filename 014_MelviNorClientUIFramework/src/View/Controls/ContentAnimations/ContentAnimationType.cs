namespace MelviNor.Client.UIFramework.View.Controls.ContentAnimations
{
    /// <summary>
    /// 內容的動畫類型
    /// </summary>
    public enum ContentAnimationType
    {
        /// <summary>
        /// 進入
        /// </summary>
        In,
        /// <summary>
        /// 離開
        /// </summary>
        Out,
    }
}
