using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Single shared model of the capture of WPF controls; the main view model tells it when the
    /// hidden meeting view is shown again, which it announces through ReShown.
    /// </summary>
    public class CaptureWPFControlModel
    {
        static CaptureWPFControlModel instance = new CaptureWPFControlModel();

        public static CaptureWPFControlModel Instance
        {
            get
            {
                return instance;
            }
        }

        public event EventHandler ReShown;

        public void MeetingReShown()
        {
            ReShown?.Invoke(this, EventArgs.Empty);
        }
    }
}
