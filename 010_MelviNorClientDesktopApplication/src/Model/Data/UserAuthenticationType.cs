/*
 * Authentication kinds; TO is zero and the default, External is one.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum UserAuthenticationType
    {
        TO,
        External
    }
}
