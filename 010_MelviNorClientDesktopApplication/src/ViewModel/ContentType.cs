namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// ファイルの加工タイプの種類です。
    /// </summary>
    internal enum ContentType
    {
        /// <summary>
        /// PDFやO-DAを対象に表示する場合
        /// </summary>
        Document,

        /// <summary>
        /// 独立ファイルを対象に表示する場合
        /// </summary>
        IndependentNote
    }
}
