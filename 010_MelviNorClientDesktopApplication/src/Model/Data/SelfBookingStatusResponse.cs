namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Status filter; All covers every status.
    /// </summary>
    public enum SelfBookingStatusResponse
    {
        //Including the meeting status and other meeting room status.
        All,
        Prebooking,
        Booked,
        Canceled,
        /// <summary>
        /// Active is last.
        /// </summary>
        Active
    }
}
