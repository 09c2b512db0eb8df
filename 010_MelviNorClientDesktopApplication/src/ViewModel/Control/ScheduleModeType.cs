namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    /// <summary>
    /// ライブラリ一覧の予約一覧表示の切り替え種類を表します。
    /// </summary>
    internal enum ScheduleModeType
    {
        /// <summary>全ての予約</summary>
        All,
        /// <summary>検索の対象</summary>
        SearchResults
    }
}
