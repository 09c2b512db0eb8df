/*
 * Chapter modes; Add is zero and the default, Edit is one.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public enum AddEditChapterMode
    {
        Add,
        Edit
    }
}
