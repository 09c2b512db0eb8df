// The mshtml interop assembly is not served: this is 010's local (type-equivalent) declaration of
// the interface its contextmenu handler names. Local interop types of another assembly (014 has
// its own) cannot be referenced, so each assembly that names one declares it.
namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [TypeIdentifier]
    [Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEventObj
    {
    }
}
