/*
 * Explicit result codes: OK is 0, ConnectError is 1 and MCError is 2.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum VoicemeetingResult
    {
        VoiemeetingResult_OK = 0,
        VoiemeetingResult_ConnectError = 1,
        VoiemeetingResult_MCError = 2,
    }
}
