/*
 * Names three DPI kinds with explicit values 0, 1 and 2.
 */
namespace MelviNor.Client.UIFramework.Utilities
{
    public enum DpiType
    {
        Effective = 0,
        Angular = 1,
        Raw = 2,
    }
}
