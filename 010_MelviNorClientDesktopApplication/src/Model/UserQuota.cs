/*
 * Bindable model of a user's disk and device quota, built from a REST response through FromMeta.
 * Each raw setter raises notifications for itself and for the derived strings and visibility
 * properties that read it, so bound UI re-reads the formatted text. A negative maximum means no
 * limit, and then only the used amount is shown.
 */
using System;
using System.Windows;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class UserQuota : ModelBase
    {
        /// <summary>
        /// A negative value in either max field is treated as unlimited by the hasLimit checks
        /// below.
        /// </summary>
        private int registeredDevices;
        private int userMaxDevices;
        private long usedDiskSpace;
        private long userMaxDiskSpace;
        public bool IsDetailLoaded { get; private set; }

        public int RegisteredDevices
        {
            get { return this.registeredDevices; }
            set
            {
                this.registeredDevices = value;
                OnPropertyChanged("RegisteredDevices");
                OnPropertyChanged("RegisteredDevicesAndLimit");
            }

        }

        public int UserMaxDevices
        {
            get { return this.userMaxDevices; }
            set
            {
                this.userMaxDevices = value;
                OnPropertyChanged("UserMaxDevices");
                OnPropertyChanged("RegisteredDevicesAndLimit");
                // The limit also feeds the visibility properties, so bindings re-query them
                // whenever it changes.
                OnPropertyChanged("RegisteredDevicesAndLimitVisibility");
                OnPropertyChanged("QuotaDisplayVisibility");
            }
        }

        public long UsedDiskSpace
        {
            get { return this.usedDiskSpace; }
            set
            {
                this.usedDiskSpace = value;
                OnPropertyChanged("UsedDiskSpace");
                OnPropertyChanged("DiskSpaceAndLimit");
            }
        }

        public long UserMaxDiskSpace
        {
            get { return this.userMaxDiskSpace; }
            set
            {
                this.userMaxDiskSpace = value;
                OnPropertyChanged("UserMaxDiskSpace");
                OnPropertyChanged("DiskSpaceAndLimit");
                OnPropertyChanged("DiskSpaceAndLimitVisibility");
                OnPropertyChanged("QuotaDisplayVisibility");
            }
        }

        public string DiskSpaceAndLimit
        {
            get
            {
                // Zero counts as a limit; only negative values mean unlimited. Example: 1,572,864
                // bytes used with max 500 gives "2MB / 500MB".
                bool hasLimit = UserMaxDiskSpace >= 0;
                string result = "";
                string usedDiskSpaceStr = ConvertBytesToMegabytes(UsedDiskSpace);
                if (hasLimit)
                {
                    // The maximum is formatted as it stands, so it is taken to be in megabytes
                    // already, while UsedDiskSpace is converted from bytes.
                    string userMaxDiskSpaceStr = UserMaxDiskSpace.ToString("N0");
                    result = string.Format("{0}MB / {1}MB", usedDiskSpaceStr, userMaxDiskSpaceStr);
                }
                else
                {
                    result = string.Format("{0}MB", usedDiskSpaceStr);
                }
                return result;
            }
        }

        public string RegisteredDevicesAndLimit
        {
            get
            {
                // Example: 3 registered with max -1 gives "3"; with max 5 it gives "3 / 5".
                bool hasLimit = UserMaxDevices >= 0;
                string result = "";
                string registeredDevicesStr = RegisteredDevices.ToString("N0");
                if (hasLimit)
                {

                    result = string.Format("{0} / {1}", registeredDevicesStr, UserMaxDevices.ToString("N0"));
                }
                else
                {
                    result = string.Format("{0}", registeredDevicesStr);
                }
                return result;
            }
        }

        public Visibility DiskSpaceAndLimitVisibility
        {
            get { return Visibility.Visible; }
        }

        public Visibility RegisteredDevicesAndLimitVisibility
        {
            get { return Visibility.Visible; }
        }

        private string ConvertBytesToMegabytes(long bytes)
        {
            // Rounds up, so any nonzero usage shows as at least 1; 1,048,577 bytes gives 2. N0
            // uses the current culture's group separators.
            return Math.Ceiling((((bytes / 1024.0) / 1024.0))).ToString("N0");
        }

        public Visibility QuotaDisplayVisibility
        {
            get
            {
                // Both inputs are constant Visible, so this currently always returns Visible.
                if ((DiskSpaceAndLimitVisibility == Visibility.Visible) || (RegisteredDevicesAndLimitVisibility == Visibility.Visible))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public static UserQuota FromMeta(UserQuotaReponseMeta meta)
        {
            // The initializer assigns through the setters, so each one raises its notifications; a
            // null meta throws NullReferenceException.
            return new UserQuota() { UserMaxDiskSpace = meta.UserMaxDiskSpace, UserMaxDevices = meta.UserMaxDevices, UsedDiskSpace = meta.UsedDiskSpace, RegisteredDevices = meta.RegisteredDevices };
        }
    }
}
