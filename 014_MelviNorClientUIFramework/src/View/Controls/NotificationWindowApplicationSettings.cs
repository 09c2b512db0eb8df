/*
 * Per-user settings that store two optional positions of a notification window relative to the
 * main window, read and written by property name through the ApplicationSettingsBase indexer.
 */
using System;
using System.Configuration;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class NotificationWindowApplicationSettings : ApplicationSettingsBase
    {
        [UserScopedSetting()]
        public Nullable<POINTDOUBLE> NotificationTopRightPointRelativeToMainWindow
        {
            get
            {
                // A value that was never saved comes back as null; a stored value is unboxed and
                // wrapped again as a nullable.
                if (this["NotificationTopRightPointRelativeToMainWindow"] != null)
                {
                    return new Nullable<POINTDOUBLE>((POINTDOUBLE)this["NotificationTopRightPointRelativeToMainWindow"]);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Assigning a null nullable stores a null reference, so the getter reports null
                // again afterwards.
                this["NotificationTopRightPointRelativeToMainWindow"] = value;
            }
        }

        [UserScopedSetting()]
        public Nullable<POINTDOUBLE> NotificationTopLeftPointRelativeToMainWindow
        {
            get
            {
                if (this["NotificationTopLeftPointRelativeToMainWindow"] != null)
                {
                    return new Nullable<POINTDOUBLE>((POINTDOUBLE)this["NotificationTopLeftPointRelativeToMainWindow"]);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this["NotificationTopLeftPointRelativeToMainWindow"] = value;
            }
        }
    }
}
