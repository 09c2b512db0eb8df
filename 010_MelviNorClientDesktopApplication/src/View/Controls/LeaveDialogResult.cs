/*
 * Leave dialog outcomes: Leave at zero, then Cancel and three End variants.
 */
namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public enum LeaveDialogResult
    {
        Leave,
        Cancel,
        End,
        EndAndDelete,
        EndAndObsolete
    }
}
