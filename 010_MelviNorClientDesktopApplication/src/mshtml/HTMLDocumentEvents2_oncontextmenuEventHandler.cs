using System.Runtime.InteropServices;

namespace mshtml
{

    /// <summary>
    /// property oncontextmenu Returns a reference to the event handler for the contextmenu event.
    /// プロパティ oncontextmenu contextmenuイベントに対するイベントハンドラへの参照を返します。
    /// </summary>
    /// <param name="pEvtObj"></param>
    /// <returns></returns>
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents2_oncontextmenuEventHandler")]
    public delegate bool HTMLDocumentEvents2_oncontextmenuEventHandler([In][MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

}
