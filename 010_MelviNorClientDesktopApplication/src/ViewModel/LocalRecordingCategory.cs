namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// 自動保存の記録対象です
    /// </summary>
    internal enum LocalRecordingCategory
    {
        /// <summary>
        /// 無効の場合
        /// </summary>
        Disable,

        /// <summary>
        /// 音声のみの場合
        /// </summary>
        AudioOnly,

        /// <summary>
        /// 映像のみの場合
        /// </summary>
        VideoOnly,

        /// <summary>
        /// 音声と映像の場合
        /// </summary>
        Both
    }
}
