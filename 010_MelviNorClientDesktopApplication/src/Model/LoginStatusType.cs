/*
 * Login states: None at zero, then Requesting, LoginComplete and LoginError.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum LoginStatusType
    {
        None,
        Requesting,
        LoginComplete,
        LoginError,
    }
}
