namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Booking status for self booking.
    /// </summary>
    public enum SelfBookingStatus
    {
        //Equivalent to the meeting status.
        Prebooked,
        /// <summary>
        /// Booked follows Prebooked.
        /// </summary>
        Booked
    }
}
