namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 会議内2画面表示で操作対象となっている画面
    /// </summary>
    public enum InMeetingSplitViewActive
    {
        /// <summary>
        /// メイン画面
        /// </summary>
        MainView,

        /// <summary>
        /// サブ画面
        /// </summary>
        SubView
    }
}
