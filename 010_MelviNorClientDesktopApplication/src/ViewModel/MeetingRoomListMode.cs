namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary> ミーティングルーム一覧の開閉状態です。 </summary>
    public enum MeetingRoomListMode
    {
        /// <summary> すべての状態を対象にする場合 </summary>
        All,
        /// <summary> 開いている状態を対象にする場合 </summary>
        Open,
        /// <summary> 閉じている状態を対象にする場合 </summary>
        Closed
    }
}
