/*
 * Quota breach causes: tenant and user device limits first, then tenant and user disk limits.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum QuotaLimitCause
    {
        TenantDeviceLimitExceeded,
        UserDeviceLimitExceeded,
        TenantDiskspaceLimitExceeded,
        UserDiskspaceLimitExceeded
    }
}
