using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// How far the bytes of an upload have gone, from 0 to 100.
    /// </summary>
    public class UploadStatus : ModelBase
    {
        private long bytesSent;
        private long totalBytesToSend;

        public long BytesSent
        {
            get => bytesSent;
            // Progress is raised only when the value actually changed.
            set { if (SetProperty(ref bytesSent, value, "BytesSent")) OnPropertyChanged("Progress"); }
        }

        public long TotalBytesToSend
        {
            get => totalBytesToSend;
            set { if (SetProperty(ref totalBytesToSend, value, "TotalBytesToSend")) OnPropertyChanged("Progress"); }
        }

        /// <summary>
        /// A total of zero or less gives 0 instead of dividing by it. For example, 512 of 2048
        /// bytes gives 25. The value is not capped, so more sent than the total gives over 100.
        /// </summary>
        public double Progress => TotalBytesToSend <= 0 ? 0 : 100.0 * BytesSent / TotalBytesToSend;
    }
}
