namespace MelviNor.Client.UIFramework.DeviceChecker
{
    /// <summary>
    /// Values mirror the dbt.h constants and are not listed in numeric order.
    /// </summary>
    public enum DeviceChangeType
    {
        /// <summary>
        /// The lParam parameter is a pointer to a DEV_BROADCAST_DEVICEINTERFACE structure.
        /// </summary>
        DBT_DEVTYP_DEVICEINTERFACE = 5,

        /// <summary>
        /// The lParam parameter is a pointer to a DEV_BROADCAST_HANDLE structure.
        /// </summary>
        DBT_DEVTYP_HANDLE = 6,

        /// The lParam parameter is a pointer to a DEV_BROADCAST_OEM structure.
        DBT_DEVTYP_OEM = 0,

        /// The lParam parameter is a pointer to a DEV_BROADCAST_PORT structure.
        DBT_DEVTYP_PORT = 3,

        /// The lParam parameter is a pointer to a DEV_BROADCAST_VOLUME structure.
        DBT_DEVTYP_VOLUME = 2
    }

    /// <summary>
    /// Values are the wParam codes that come with WM_DEVICECHANGE.
    /// </summary>
    public enum DeviceChangeEvent
    {
        /// A request to change the current configuration (dock or undock) has been canceled.
        DBT_CONFIGCHANGECANCELED = 25,

        /// The current configuration has changed, due to a dock or undock.
        DBT_CONFIGCHANGED = 24,

        /// <summary>
        /// A driver-defined custom event has occurred.
        /// </summary>
        DBT_CUSTOMEVENT = 32774,

        /// A device or piece of media has been inserted and is now available.
        DBT_DEVICEARRIVAL = 32768,

        /// Permission is requested to remove a device or piece of media. Any application can deny this request and cancel the removal.
        DBT_DEVICEQUERYREMOVE = 32769,

        /// A request to remove a device or piece of media has been canceled.
        DBT_DEVICEQUERYREMOVEFAILED = 32770,

        /// A device or piece of media has been removed.
        DBT_DEVICEREMOVECOMPLETE = 32772,

        /// A device or piece of media is about to be removed. Cannot be denied.
        DBT_DEVICEREMOVEPENDING = 32771,

        /// The device tree has changed.
        DBT_DEVNODES_CHANGED = 7,

        /// A request has been made to change the current configuration (dock or undock).
        DBT_QUERYCHANGECONFIG = 23,

        /// The meaning of this message is user-defined.
        DBT_USERDEFINED = 24
    }
}
