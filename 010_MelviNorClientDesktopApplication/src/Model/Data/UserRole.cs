/*
 * User roles: Unknown at zero, then LimitedUser through UserAdmin.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum UserRole
    {
        Unknown,
        LimitedUser,
        BasicUser,
        TenantAdmin,
        UserAdmin
    }
}
