namespace MelviNor.Client.MultimediaDeviceControl
{
    /// <summary>
    /// A video capture device, known by its name and by its Media Foundation and DirectShow device
    /// paths. EMPTY stands for "no camera" and is compared by reference.
    /// </summary>
    public class VideoDevice
    {
        public static readonly VideoDevice EMPTY = new VideoDevice(string.Empty, string.Empty, string.Empty);

        public VideoDevice(string friendlyName, string mfDevicePath, string dsDevicePath)
        {
            FriendlyName = friendlyName;
            MFDevicePath = mfDevicePath;
            DSDevicePath = dsDevicePath;
        }

        public string FriendlyName { get; private set; }

        public string MFDevicePath { get; private set; }

        public string DSDevicePath { get; private set; }

        /// <summary>
        /// The exact match: name and both device paths are equal.
        /// </summary>
        public bool IsSameDeviceWith(VideoDevice other)
        {
            return other != null &&
                   FriendlyName == other.FriendlyName &&
                   MFDevicePath == other.MFDevicePath &&
                   DSDevicePath == other.DSDevicePath;
        }
    }
}
