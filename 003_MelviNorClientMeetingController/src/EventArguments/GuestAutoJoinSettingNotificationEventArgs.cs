namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 訪賓加入會議自動加入設定通知事件參數
    /// </summary>
    public class GuestAutoJoinSettingNotificationEventArgs
    {
        /// <summary>
        /// 訪賓加入會議自動加入設定通知事件參數
        /// </summary>
        /// <param name="guestAutoJoin">訪賓加入會議自動加入設定</param>
        public GuestAutoJoinSettingNotificationEventArgs(bool guestAutoJoin)
        {
            // Carries the auto-join setting for guests as a bare bool. This type does not derive
            // from EventArgs.
            this.GuestAutoJoin = guestAutoJoin;
        }

        /// <summary>
        /// 訪賓加入會議自動加入設定
        /// </summary>
        public bool GuestAutoJoin { get; private set; }
    }
}
