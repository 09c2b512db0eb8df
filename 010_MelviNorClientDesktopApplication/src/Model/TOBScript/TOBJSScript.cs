/*
 * Exposes a COM-visible onCloseNotify method that passes the caller's reason code straight to the
 * delegate supplied at construction.
 */
using System;
using System.Runtime.InteropServices;

namespace MelviNor.Client.Desktop.Application.Model.TOBScript
{
    [ComVisible(true)]
    public class TOBJSScript
    {
        private Action<int> _OnCloseNotify;

        public TOBJSScript(Action<int> onCloseNotify)
        {
            this._OnCloseNotify = onCloseNotify;
        }
        
        public void onCloseNotify(int reason) => this._OnCloseNotify(reason);
    }
}
