namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 会議内2画面表示を開いた操作元
    /// </summary>
    public enum InMeetingSplitViewOpenedFrom
    {
        /// <summary>
        /// 会議資料一覧での選択
        /// </summary>
        MeetingFileListSelection,

        /// <summary>
        /// 会議資料一覧のサブメニュー
        /// </summary>
        MeetingFileListSubMenu,

        /// <summary>
        /// ツールバー
        /// </summary>
        Toolbar,

        /// <summary>
        /// ブックマーク
        /// </summary>
        Bookmark
    }
}
