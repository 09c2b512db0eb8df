/*
 * Defines a configuration section that holds five optional values, each under a short attribute
 * key. UtilitySettings reads it from the configuration file's "Utility" section, or copies its
 * values back there to save them.
 */
using System.Configuration;

namespace MelviNor.Client.Utilities.Configuration
{
    public class UtilitySection : ConfigurationSection
    {
        /// <summary>
        /// These constants are both the attribute names in the saved XML and the lookup keys for
        /// the indexer, so renaming one leaves values already saved under the old name unread.
        /// </summary>
        private const string DID = "DID";
        private const string DIDA = "DIDA";
        private const string S1 = "S1";
        private const string S2 = "S2";
        private const string S3 = "S3";

        // Original deviceID
        [SettingsProvider(typeof(UtilitySettings))]
        [ConfigurationProperty(DID, IsRequired = false)]
        [ConfigurationCollection(typeof(string))]
        public string OldDeviceID
        {
            get
            {
                // The value comes from the section's property bag, so the in-memory value and the
                // saved value are the same thing.
                return (string)this[DID];
            }
            set
            {
                // Writing through the indexer marks this property as changed, which is what lets a
                // ConfigurationSaveMode.Modified save write it out.
                this[DID] = value;
            }
        }

        // Original deviceIDAdapter
        [SettingsProvider(typeof(UtilitySettings))]
        [ConfigurationProperty(DIDA, IsRequired = false)]
        [ConfigurationCollection(typeof(long))]
        public long OldDeviceIDAdapter
        {
            get
            {
                // The (long) cast unboxes, so whatever the bag holds under this key must be a
                // boxed long, or the getter throws InvalidCastException.
                return (long)this[DIDA];
            }
            set
            {
                this[DIDA] = value;
            }
        }

        // Encrypted deviceID
        [SettingsProvider(typeof(UtilitySettings))]
        [ConfigurationProperty(S1, IsRequired = false)]
        [ConfigurationCollection(typeof(string))]
        public string EncryptedDeviceID
        {
            get
            {
                return (string)this[S1];
            }
            set
            {
                this[S1] = value;
            }
        }

        // Encryption key
        [SettingsProvider(typeof(UtilitySettings))]
        [ConfigurationProperty(S2, IsRequired = false)]
        [ConfigurationCollection(typeof(string))]
        public string EncryptionKey
        {
            get
            {
                return (string)this[S2];
            }
            set
            {
                this[S2] = value;
            }
        }

        // Encryption IV
        [SettingsProvider(typeof(UtilitySettings))]
        [ConfigurationProperty(S3, IsRequired = false)]
        [ConfigurationCollection(typeof(string))]
        public string EncryptionIV
        {
            get
            {
                return (string)this[S3];
            }
            set
            {
                this[S3] = value;
            }
        }
    }
}
