namespace MelviNor.Client.MeetingController.Data
{
    /// <summary>
    /// Values follow declaration order: Success is 1, NoRights 2, ServerError 3, so reordering
    /// members changes their numbers.
    /// </summary>
    public enum RequestSyncAllResult
    {
        /// <summary>
        /// Unknown result.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Successfully request to sync all.
        /// </summary>
        Success,

        /// <summary>
        /// Has no rights to request synchronization.
        /// </summary>
        NoRights,

        /// <summary>
        /// Server error.
        /// </summary>
        ServerError,
    }
}
