/*
 * COM-visible so a script engine can call it. Its two methods hand a token or an error reason to
 * callbacks supplied by whoever creates the object.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Model
{
    // Note: class ใช้สำหรับ javascript ใน msal-land เพื่อใช้รับข้อมูล token
    [ComVisible(true)]
    public class JsHostObject
    {
        private Action<string> success;
        private Action<string> error;

        /// <summary>
        /// Neither callback is checked here, so a null one throws NullReferenceException when its
        /// method is called.
        /// </summary>
        public JsHostObject(Action<string> success, Action<string> error)
        {
            this.success = success;
            this.error = error;
        }

        public void SetIdToken(string idToken)
        {
            // The callback runs synchronously, inside the script's call.
            success(idToken);
        }

        public void onErrorNotify(string reason)
        {
            error(reason);
        }
    }
}
