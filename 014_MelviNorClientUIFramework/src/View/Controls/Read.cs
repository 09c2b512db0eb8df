/*
 * Parameterless delegate returning a T, so a value is read only when invoked.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    public delegate T Read<T>();
}
