/*
 * Five ordered size levels from SS to LL, valued 0 through 4.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal enum SizeLevel
    {
        SS,
        S,
        M,
        L,
        LL,
    }
}
