namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    /// <summary>映像パネルの大きさの種類です。</summary>
    public enum VPanelSizeType
    {
        /// <summary>外部ウインドウで表示する場合</summary>
        ExternalWindow,
        /// <summary>メニューのみ表示する場合</summary>
        MenuOnly,
        /// <summary>小サイズの場合</summary>
        Small,
        /// <summary>中サイズの場合</summary>
        Medium,
        /// <summary>大サイズの場合</summary>
        Large,
        /// <summary>自動で隠す場合</summary>
        AutoHide
    }
}
