/*
 * Creation progress states; NotCreated is zero and CreateFailed is three.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum CreateStatus
    {
        NotCreated,
        Creating,
        Created,
        CreateFailed
    }
}
