/*
 * Produces one identifier for this machine and keeps it encrypted in the settings store, so later
 * runs read the same value back. GetDeviceId returns the statically cached value if there is one.
 * Otherwise it loads and decrypts the saved value. Only if that yields null or throws does it
 * create a new identifier, from a network adapter's hardware address or from random bytes. A new
 * identifier is saved with a freshly generated key string and IV. The AES key is the SHA-256 hash
 * of that key string joined with the current Windows user's SID, so an account with a different
 * SID derives a different key.
 */
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework.NetworkInformation;
using MelviNor.Client.Utilities.Configuration;

namespace MelviNor.Client.Utilities.Registration
{
    public class DeviceId
    {
        public const int MAXLENGTH = 100;
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Number of random bytes GetRandom draws before hashing; it does not set the length of the
        /// returned identifier.
        /// </summary>
        public const int DEFAULT_DEVICEID_LENGTH = 16;

        /// <summary>
        /// Process-wide cache set by the first GetDeviceId call that loads or creates an
        /// identifier; after that it is returned without touching the settings.
        /// </summary>
        private static string deviceId = null;

        /// <summary>
        /// Encryption the device ID with the encryptin key and then save device ID as encrypted value
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        private static void SaveDeviceId(string deviceID, string key, string iv)
        {
            // The key string and IV are stored next to the ciphertext, because Decrypt rebuilds
            // the same key from them plus the current user's SID.
            UtilitySettings.Default.UtilitySection.EncryptedDeviceID = Encrypt(deviceID, key, iv);
            UtilitySettings.Default.UtilitySection.EncryptionKey = key;
            UtilitySettings.Default.UtilitySection.EncryptionIV = iv;

            // sometimes it throw errors, but we can ignore it because reg will check it with the hashed value.
            lock (UtilitySettings.Default)
            {
                // Saving is tried at most three times with a 50 ms pause after each failure; i = 0
                // ends the loop on success, and a third failure ends it without rethrowing.
                int i = 3;
                while (i > 0)
                {
                    try
                    {
                        UtilitySettings.Default.Save();
                        i = 0;
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                        Thread.Sleep(50);
                        i--;

                        UtilitySettings.Default.UtilitySection.EncryptionIV = iv;
                    }
                }
            }
        }

        /// <summary>
        /// Load encrypted device ID value and decrypt it.
        /// </summary>
        /// <returns></returns>
        private static string LoadDeviceId()
        {
            // Load configuration from the file or another storage into configuration section.
            UtilitySettings.Default.Load();

            // Null or empty ciphertext returns null, which GetDeviceId takes as the signal to
            // create and save a new identifier.
            if (string.IsNullOrEmpty(UtilitySettings.Default.UtilitySection.EncryptedDeviceID))
            {
                logger.Debug("No device id saved.");
                return null;
            }

            return Decrypt(UtilitySettings.Default.UtilitySection.EncryptedDeviceID,
                UtilitySettings.Default.UtilitySection.EncryptionKey,
                UtilitySettings.Default.UtilitySection.EncryptionIV);
        }

        /// <summary>
        /// Get SID from login user and append at the end of the key string.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string getKey(string key)
        {
            // The running account's SID is appended, so the same stored key string hashes to
            // different AES keys under different accounts.
            return key + WindowsIdentity.GetCurrent().User.ToString();
        }

        /// <summary>
        /// Encrypt device ID and return the encrypted value 
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        private static string Encrypt(string deviceID, string key, string iv)
        {
            byte[] device_byte = Encoding.UTF8.GetBytes(deviceID);
            byte[] key_byte = SHA256Hasher.Hash(Encoding.UTF8.GetBytes(getKey(key)));
            // The IV must be Base64 text, or FromBase64String throws FormatException.
            byte[] iv_byte = Convert.FromBase64String(iv);

            return AESEncryptor.EncryptStringToString_Aes(deviceID, key_byte, iv_byte);
        }

        /// <summary>
        /// Decrypt the encrypted device ID value 
        /// </summary>
        /// <param name="encrypted"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        private static string Decrypt(string encrypted, string key, string iv)
        {
            byte[] key_byte = SHA256Hasher.Hash(Encoding.UTF8.GetBytes(getKey(key)));
            byte[] iv_byte = Convert.FromBase64String(iv);

            return AESEncryptor.DecryptStringFromString_Aes(encrypted, key_byte, iv_byte);
        }

        public static string GetDeviceId()
        {
            if (deviceId != null)
            {
                return deviceId;
            }

            // A load failure is only logged, which leaves deviceId null so the branch below
            // replaces it with a new identifier.
            try
            {
                deviceId = LoadDeviceId();
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
            }

            if (deviceId == null)
            {
                logger.Info("Generating new device id.");
                deviceId = CreateDeviceId();
                string key, iv;
                AESEncryptor.GenerateKeys(out key, out iv);

                SaveDeviceId(deviceId, key, iv);
            }

            return deviceId;
        }

        private static string CreateDeviceId()
        {
            string seed = null;

            try
            {
                // A timeout returns null and a lookup exception is caught here; both lead to the
                // random fallback.
                seed = GetSeedFromNIC();

            }
            catch (Exception ex)
            {
                logger.Warn(ex);
            }

            if (String.IsNullOrEmpty(seed))
            {
                return GetRandom();
            }

            // Hashing the address keeps the result repeatable: the same chosen adapter gives the
            // same identifier again, unlike the random path.
            return SHA256Hasher.HashToString(seed);
        }

        private static string GetRandom()
        {
            byte[] random = new byte[DEFAULT_DEVICEID_LENGTH];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(random);
            }

            // 16 random bytes hashed with SHA-256 give 32 bytes, encoded as a 44-character Base64
            // string.
            return Convert.ToBase64String(SHA256Hasher.Hash(random));
        }

        private static string GetSeedFromNIC()
        {
            Thread t = null;
            var task = new Task<string>(() =>
            {
                // The worker thread is captured so it can be aborted if the interface query runs
                // past the timeout.
                t = Thread.CurrentThread;
                NetworkInterface nic;

                var networkIDs = NetworkInterfaceInfo.GetAllNetworkInterfaces();
                // Adapters are tried in order: non-virtual Ethernet, any wireless, any Ethernet,
                // then the first listed; an empty list returns null.
                nic = networkIDs.FirstOrDefault(n => n.Type == NetworkInterfaceType.Ethernet && !NetworkInterfaceInfo.IsVirtual(n));
                if (nic != null)
                {
                    return nic.PhysicalAddress.ToString();
                }

                nic = networkIDs.FirstOrDefault(n => n.Type == NetworkInterfaceType.Wireless80211);
                if (nic != null)
                {
                    return nic.PhysicalAddress.ToString();
                }

                nic = networkIDs.FirstOrDefault(n => n.Type == NetworkInterfaceType.Ethernet);
                if (nic != null)
                {
                    return nic.PhysicalAddress.ToString();
                }

                // Can't find any, get first one
                nic = networkIDs.FirstOrDefault();
                if (nic != null)
                {
                    return nic.PhysicalAddress.ToString();
                }

                return null;
            });

            var WaitTimeSpan = TimeSpan.FromMilliseconds(15000);	//timeout wait 15 seconds maximum
            task.Start();
            // On timeout the worker is aborted and null sends CreateDeviceId to the random path;
            // an exception inside the task surfaces from Wait as an AggregateException, which
            // CreateDeviceId catches.
            if (!task.Wait(WaitTimeSpan))
            {
                logger.Info("The wait elapsed for GetAdapterInfo.");
                t.Abort();
                return null;
            }

            return task.Result;
        }
    }
}
