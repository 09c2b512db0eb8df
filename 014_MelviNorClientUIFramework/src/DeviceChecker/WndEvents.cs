using System.Runtime.InteropServices;
using System;

namespace MelviNor.Client.UIFramework.DeviceChecker
{
    // The following will be used to translate the DEV_BROADCAST_HDR structure
    // that comes in the lParam with the WM_DEVICECHANGE event.
    // To define others, take a look at the dbt.h C++ header file.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DEV_BROADCAST_DEVICEINTERFACE
    {
        public Int32 dbcc_size;
        public Int32 dbcc_devicetype;
        public Int32 dbcc_reserved;
        public Guid dbcc_classguid;
        /// <summary>
        /// ByValTStr with SizeConst 255 marshals the name as a fixed inline buffer, so longer names
        /// are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string dbcc_name;
    }

    /// <summary>
    /// C# structs default to sequential layout, so the three fields keep this order without an
    /// attribute.
    /// </summary>
    public struct DEV_BROADCAST_HDR
    {
        public UInt32 dbch_size;
        public UInt32 dbch_devicetype;
        public UInt32 dbch_reserved;
    }
}
