namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Values are set explicitly, so each cause keeps its number even if members are reordered.
    /// </summary>
    public enum RoomOwnerExceptionCause
    {
        /// <summary>
        /// 指定したアカウントが参加者リストに存在しなかった
        /// </summary>
        SelectedUserIsNotParticipant = 0,

        /// <summary>
        /// 資料の譲渡ボタンをした人、資料所持者からの譲渡要求をした人が
        /// 管理者ではないので管理者譲渡要求ができなかった。
        /// </summary>
        UserIsNotRoomOwner = 1,

        /// <summary>
        /// Roleがアクセスが拒否されているので、譲渡できなかった。
        /// </summary>
        SelectedUserDoesNotHaveAccess = 2
    }
}
