using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace MelviNor.Client.Desktop.Application.Helper
{
    /// <summary>
    /// The Vista-style folder picker (the shell's file open dialog in folder mode). Where the
    /// shell lacks it, callers use the WinForms FolderBrowserDialog instead.
    /// </summary>
    public class CustomFolderBrowserDialog
    {
        private const uint FOS_PICKFOLDERS = 0x00000020;
        private const uint FOS_FORCEFILESYSTEM = 0x00000040;
        private const uint SIGDN_FILESYSPATH = 0x80058000;
        private const int ERROR_CANCELLED = unchecked((int)0x800704C7);

        /// <summary>
        /// The folder chosen, or null before a folder has been chosen.
        /// </summary>
        public string SelectedPath { get; set; }

        public static bool IsVistaFolderDialogSupported
        {
            // Vista is Windows NT 6.0; earlier NT versions and non-NT platforms lack this shell
            // dialog.
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// True when a folder was chosen, false when the dialog was cancelled.
        /// </summary>
        public bool? ShowDialog(Window owner)
        {
            var dialog = (IFileDialog)new FileOpenDialogRCW();
            try
            {
                uint options;
                dialog.GetOptions(out options);
                // Existing options are kept; FOS_FORCEFILESYSTEM limits the pick to file system
                // folders, so SIGDN_FILESYSPATH below yields a path.
                dialog.SetOptions(options | FOS_PICKFOLDERS | FOS_FORCEFILESYSTEM);

                IntPtr ownerHandle = owner == null ? IntPtr.Zero : new WindowInteropHelper(owner).Handle;
                int hr = dialog.Show(ownerHandle);
                // Show is PreserveSig, so a cancel arrives as a returned HRESULT, not an
                // exception; SelectedPath keeps its value.
                if (hr == ERROR_CANCELLED)
                {
                    return false;
                }
                // Any other failing HRESULT throws here.
                Marshal.ThrowExceptionForHR(hr);

                IShellItem item;
                dialog.GetResult(out item);
                string path;
                item.GetDisplayName(SIGDN_FILESYSPATH, out path);
                Marshal.ReleaseComObject(item);
                SelectedPath = path;
                return true;
            }
            finally
            {
                // Runs on every exit, including throws, so the dialog object is always released.
                Marshal.ReleaseComObject(dialog);
            }
        }

        [ComImport, Guid("DC1C5A9C-E88A-4dde-A5A1-60F82A20AEF7")]
        private class FileOpenDialogRCW
        {
        }

        /// <summary>
        /// Method order must match the COM vtable: Show comes first from the base interface
        /// IModalWindow. Reordering or removing any entry calls the wrong method.
        /// </summary>
        [ComImport, Guid("42f85136-db7e-439c-85f1-e4075d135fc8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFileDialog
        {
            [PreserveSig]
            int Show(IntPtr parent);
            void SetFileTypes(uint cFileTypes, IntPtr rgFilterSpec);
            void SetFileTypeIndex(uint iFileType);
            void GetFileTypeIndex(out uint piFileType);
            void Advise(IntPtr pfde, out uint pdwCookie);
            void Unadvise(uint dwCookie);
            void SetOptions(uint fos);
            void GetOptions(out uint pfos);
            void SetDefaultFolder(IShellItem psi);
            void SetFolder(IShellItem psi);
            void GetFolder(out IShellItem ppsi);
            void GetCurrentSelection(out IShellItem ppsi);
            void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string pszName);
            void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string pszName);
            void SetTitle([MarshalAs(UnmanagedType.LPWStr)] string pszTitle);
            void SetOkButtonLabel([MarshalAs(UnmanagedType.LPWStr)] string pszText);
            void SetFileNameLabel([MarshalAs(UnmanagedType.LPWStr)] string pszLabel);
            void GetResult(out IShellItem ppsi);
        }

        /// <summary>
        /// Only the leading methods are declared, but their order must still match the vtable.
        /// </summary>
        [ComImport, Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItem
        {
            void BindToHandler(IntPtr pbc, ref Guid bhid, ref Guid riid, out IntPtr ppv);
            void GetParent(out IShellItem ppsi);
            void GetDisplayName(uint sigdnName, [MarshalAs(UnmanagedType.LPWStr)] out string ppszName);
        }
    }
}
