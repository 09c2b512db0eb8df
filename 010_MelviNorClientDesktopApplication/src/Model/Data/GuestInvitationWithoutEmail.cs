namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Whether guests may be invited without an e-mail address, and whether an address that is
    /// given is checked.
    /// </summary>
    public enum GuestInvitationWithoutEmail
    {
        NotAllowed,
        AllowedWithValidation,
        AllowedWithoutValidation
    }
}
