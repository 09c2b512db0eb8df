// The mshtml interop assembly is not served: this is the local (type-equivalent) declaration of
// the one interface the event handlers beside it name; none of its members is called.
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
