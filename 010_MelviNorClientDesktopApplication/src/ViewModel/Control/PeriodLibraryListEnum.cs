namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    /// <summary>時間表示がある会議記録の保存切り替え用のEnumです</summary>
    public enum PeriodLibraryListEnum
    {
        /// <summary>今日、以前のみ表示する場合</summary>
        TodayOrPast,
        /// <summary>期間指定日のみ表示する場合</summary>
        StartEndDate,
        /// <summary>日付関係なすべて表示する場合</summary>
        AllDate
    }
}
