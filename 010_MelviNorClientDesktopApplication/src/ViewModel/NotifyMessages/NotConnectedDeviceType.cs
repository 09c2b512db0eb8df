namespace MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages
{
    /// <summary>機器一覧のどこで機器の取得に失敗されたかを表します</summary>
    public enum NotConnectedDeviceType
    {
        /// <summary>マイクの場合</summary>
        Mic,

        /// <summary>スピーカーの場合</summary>
        Speaker,

        /// <summary>カメラの場合</summary>
        Camera
    }
}
