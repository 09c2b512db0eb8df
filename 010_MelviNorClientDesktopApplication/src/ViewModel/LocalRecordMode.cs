namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 自動保存の保存形式の選択肢です
    /// </summary>
    internal enum LocalRecordMode
    {
        /// <summary>
        /// 端末に保存するです
        /// </summary>
        Device,
        /// <summary>
        /// 会議資料として保存するです
        /// </summary>
        MeetingDocuments,
    }
}
