namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// ライブラリ画面でのファイルの表示方法
    /// </summary>
    internal enum ContentOperationMode
    {
        /// <summary>
        /// 操作者による通常の操作で表示
        /// </summary>
        FromUser,

        /// <summary>
        /// 会議ルームから自動で表示
        /// </summary>
        FromApplication,

        /// <summary>
        /// ブックマークからの表示
        /// </summary>
        FromUserBookmarkView
    }
}
