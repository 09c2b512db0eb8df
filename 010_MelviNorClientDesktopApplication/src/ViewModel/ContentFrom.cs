namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Which set of files a content lookup targets; only MeetingContentFiles resolves them from the
    /// displayed meeting document.
    /// </summary>
    internal enum ContentFrom
    {
        /// <summary>
        /// 会議資料以外のファイルが対象
        /// </summary>
        OrignalFiles,

        /// <summary>
        /// 単独テキストファイルが対象
        /// </summary>
        IndependentNotes,

        /// <summary>
        /// 表示している会議資料から対象ファイルの特定を行う
        /// </summary>
        MeetingContentFiles
    }
}
