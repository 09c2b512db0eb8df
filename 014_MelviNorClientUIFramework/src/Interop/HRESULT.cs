using System.Windows;

namespace MelviNor.Client.UIFramework.Interop
{
    /// <summary>
    /// The long base type lets values above int.MaxValue, such as 0x80070057, fit without casts.
    /// </summary>
    internal enum HRESULT : long
    {
        S_FALSE = 0x0001,
        S_OK = 0x0000,
        E_INVALIDARG = 0x80070057,
        E_OUTOFMEMORY = 0x8007000E,
        ERROR_CANCELLED = 0x800704C7,
    }
}
