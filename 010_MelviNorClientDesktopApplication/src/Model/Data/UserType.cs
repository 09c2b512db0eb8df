/*
 * User kinds: User at zero, then Guest and TVConference.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum UserType
    {
        User,
        Guest,
        TVConference
    }
}
