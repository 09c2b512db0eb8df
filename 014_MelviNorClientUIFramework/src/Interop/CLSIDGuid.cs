/*
 * Internal string constant holding the COM class identifier named FileOpenDialog.
 */
namespace MelviNor.Client.UIFramework.Interop
{
    internal static class CLSIDGuid
    {
        internal const string FileOpenDialog = "DC1C5A9C-E88A-4dde-A5A1-60F82A20AEF7";
    }
}
