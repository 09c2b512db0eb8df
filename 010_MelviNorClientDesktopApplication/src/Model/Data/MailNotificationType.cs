/*
 * Mail notification choices; Yes is zero, so the default is Yes.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum MailNotificationType
    {
        Yes,
        No,
        OnlyUpdated
    }
}
