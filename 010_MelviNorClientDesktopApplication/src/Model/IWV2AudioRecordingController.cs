/*
 * Starts and stops audio recording and holds a nullable process id and a user flag.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface IWV2AudioRecordingController
    {
        void StartWV2AudioRecording();
        void StopWV2AudioRecording();
        uint? HLSWV2ProcessID { get; set; }
        bool IsUserLocalRecording { get; set; }
    }
}
