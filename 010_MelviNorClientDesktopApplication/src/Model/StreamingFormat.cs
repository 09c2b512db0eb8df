namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Streaming format for media.
    /// </summary>
    public enum StreamingFormat
    {
        HLS, //M3u8
        /// <summary>
        /// SS is screen share.
        /// </summary>
        SS //Screen Share
    }
}
