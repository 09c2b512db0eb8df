/*
 * Declares a COM interface that is imported by its GUID and based on IUnknown, so the runtime
 * calls its methods through vtable slots in their declared order.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// Interface signature taken from http://www.codeproject.com/shell/shelldataobject.asp?df=100&amp;forumid=18931&amp;exp=0&amp;select=1063829
    /// </summary>
    [ComImport, Guid("3D8B0590-F691-11d2-8EA9-006097DF5BD4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IAsyncOperation
    {
        /// <summary>
        /// Keep this member order, because it must match the native vtable slots. The integer flags
        /// carry BOOL values, where nonzero means true.
        /// </summary>
        void SetAsyncMode([In] int fDoOpAsync);
        void GetAsyncMode(out int pfIsOpAsync);
        void StartOperation([In] IBindCtx pbcReserved);
        void InOperation(out int pfInAsyncOp);
        void EndOperation([In] int hResult, [In] IBindCtx pbcReserved, [In] uint dwEffects);
    }
}
