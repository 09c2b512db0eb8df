/*
 * Profile page display: Internal at zero and External at one.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum ProfilePageDisplay
    {
        Internal,
        External
    }
}
