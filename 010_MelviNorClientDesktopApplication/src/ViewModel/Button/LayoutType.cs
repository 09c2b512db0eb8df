namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    /// <summary>映像表示領域の配置の種類です。</summary>
    public enum LayoutType
    {
        /// <summary>同じ大きさの領域で表示する場合</summary>
        EqualSizeRegion,
        /// <summary>大きい領域を含めて表示する場合</summary>
        LargerSizeRegion
    }
}
