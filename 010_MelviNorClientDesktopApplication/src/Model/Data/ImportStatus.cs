/*
 * Import states; New is zero, Canceling comes before Cancelled, and Error is last.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum ImportStatus
    {
        New,
        Processing,
        Canceling,
        Cancelled,
        Done,
        Error
    }
}
