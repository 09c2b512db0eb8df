namespace MelviNor.Client.Desktop.Application.ViewModel
{

    /// <summary>
    /// 自動保存の形式です
    /// </summary>
    internal enum LocalRecordType
    {
        /// <summary>
        /// 無効の場合
        /// </summary>
        Disable,

        /// <summary>
        /// ローカルファイルの場合
        /// </summary>
        LocalFile,

        /// <summary>
        /// チームサーバファイルの場合
        /// </summary>
        MeetingFile,

        /// <summary>
        /// "Both"
        /// </summary>
        Both,

    }
}
