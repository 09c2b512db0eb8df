namespace MelviNor.Client.MeetingController.Data
{
	/// <summary>
	/// Unknown is last and implicitly 3, unlike other enums here where Unknown is 0; a default
	/// value means the meeting connection limit.
	/// </summary>
	public enum SystemNotificationType
	{
		/// <summary>
		/// 会议并发连接数超限。
		/// </summary>
		MeetingConcurrentConnectionLimitExceeded = 0,

		/// <summary>
		/// 租户并发连接数超限。
		/// </summary>
		TenantConcurrentConnectionLimitExceeded = 1,

        /// <summary>
        /// 会议即将到达的会议时长上限时长提醒。即该通知是在会议即将被会议时长上限限制时给参与人的提供会议剩余时间的提醒。
        /// </summary>
        WarningBeforeMeetingTimeLimit = 2,

        /// <summary>
        /// Unknown.
        /// </summary>
		Unknown,
	}
}
