/*
 * Link outcomes; Completed is zero and thus the default value.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum LinkMessageItem
    {
        Completed,
        SettingFailed,
        NoFileFailed,
        RemoveSuccessed,
        Canceled
    }
}
