namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>ポジションが変わるごとに大きさ設定を記録する 600670対応</summary>
    public enum VideoPanelPositionType
    {
        /// <summary>動画ウインドウが右側ウインドウに表示されている場合</summary>
        Dock,
        /// <summary>右側ウインドウ以外の場合</summary>
        Floating
    }
}
