/*
 * Each member's value is the minimum window width for one way of opening a document.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary> ウインドウ幅の最小値を利用する資料の開き方を表します。 </summary>
    public enum MinWidth
    {
        /// <summary> 通常のウインドウ幅を使用するときの場合 </summary>
        Default = 0,
        /// <summary>
        /// Shares 0 with Default, so ToString on 0 may give either name.
        /// </summary>
        ReferenceFileDisabled_Informal = 0,
        ReferenceFileDisabled_Formal = 0,
        ReferenceFileEnabled_Informal = 800,
        ReferenceFileEnabled_Formal = 835,
        FormalMeeting = 900
    }
}
