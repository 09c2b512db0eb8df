using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MelviNor.Client.NetworkFramework.NetworkInformation;
using MelviNor.Client.Utilities.Configuration;
using MelviNor.Client.Utilities.Registration.ToolBox;

namespace MelviNor.Client.Utilities.Registration
{
    /// <summary>
    /// Reads and recomputes the per-machine identifier of older client versions, whose hash is kept
    /// in settings.
    /// </summary>
    public class OldDeviceId
    {
        public const int MAXLENGTH = 100;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const String sectionName = "Utility";


        private static bool loaded = false;
        private static string uniqueID = null;
        private static string hashedDeviceIDLastRun = null;
        private static long deviceIdAdapter = 0;
        /// <summary>
        /// True only when both values are present and the hash of the recomputed identifier differs
        /// from the stored one; missing values count as unchanged.
        /// </summary>
        private static bool ChangedFromLastRun
        {
            get
            {
                return (!String.IsNullOrEmpty(uniqueID) &&
                        !String.IsNullOrEmpty(hashedDeviceIDLastRun) &&
                        HashDeviceID(uniqueID) != hashedDeviceIDLastRun);
            }
        }

        /// <summary>
        /// Must stay Base64 SHA-256 over UTF-8 so it matches the hash stored by older versions.
        /// </summary>
        private static string HashDeviceID(String deviceID)
        {
            SHA256Managed sha256 = new SHA256Managed();
            return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(deviceID)));
        }

        /// <summary>
        /// Clear old device ID and disable key format
        /// </summary>
        public static void ClearConfigs()
        {
            // Setting it to empty makes Exists return false once settings are reloaded; the value
            // cached in this class is not cleared.
            UtilitySettings.Default.UtilitySection.OldDeviceID = "";
            // sometimes it throw errors, but we can ignore it because reg will check it with the hashed value.
            lock (UtilitySettings.Default)
            {
                // Up to three save attempts 50 ms apart, setting the value again each time in case
                // the failed save left it changed.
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
                        log.Error(ex);
                        Thread.Sleep(50);
                        i--;

                        UtilitySettings.Default.UtilitySection.OldDeviceID = "";
                    }
                }
            }
        }

        /// <summary>
        /// Device ID that exists from OldDeviceID
        /// </summary>
        private static void LoadOldDeviceId(out string hashedDeviceID, out long deviceIdAdapter)
        {
            // Load configuration from the file or another storage into configuration section.
            UtilitySettings.Default.Load();

            if (UtilitySettings.Default.UtilitySection == null)
            {
                log.Debug("Utility section doesn't exist in configuration.");
                hashedDeviceID = null;
                deviceIdAdapter = 0;
                return;
            }

            hashedDeviceID = UtilitySettings.Default.UtilitySection.OldDeviceID;
            deviceIdAdapter = UtilitySettings.Default.UtilitySection.OldDeviceIDAdapter;
        }

        /// <summary>
        /// Old device ID remained by previous versions of clients.
        /// The hashed old device id is saved in configuration file.
        /// </summary>
        /// <returns></returns>
        public static bool Exists()
        {
            // Settings are read once per process; later changes to the file are not seen.
            if (!loaded)
            {
                LoadOldDeviceId(out hashedDeviceIDLastRun, out deviceIdAdapter);
                loaded = true;
            }

            // Null and empty both mean no old identifier.
            return !string.IsNullOrEmpty(hashedDeviceIDLastRun);
        }

        /// <summary>
        /// The purpose of this function is to generate device unique ID 
        /// and remember it for later calls.
        /// 
        /// Unique ID - Device ID for per machine
        /// SHA1 written as hex is used because we expect it will be identical machine by machine.
        /// </summary>
        /// <returns></returns>
        public static string GetPerMachine()
        {
            if (!loaded)
            {
                LoadOldDeviceId(out hashedDeviceIDLastRun, out deviceIdAdapter);
                loaded = true;
            }

            // The first identifier computed is reused for the rest of the process.
            if (uniqueID != null)
            {
                return uniqueID;
            }

            string seed = GetSeedFromWMI();

            long usedNIC = 0;
            if (String.IsNullOrEmpty(seed))
            {
                // The stored adapter number steers the choice so that the same adapter is used as
                // in the earlier run.
                seed = GetSeedFromNIC(deviceIdAdapter, out usedNIC);
            }

            // An empty seed still hashes, to the SHA-1 of an empty string, so the identifier is
            // never null.
            uniqueID = seed.HashSh1(MAXLENGTH);

            return uniqueID;
        }

        /// <summary>
        /// This function uses the part of machine information queried by SystemInfo.Get
        /// SystemInfo.Get uses WMI (Windows Management Interface) to get machine information.
        /// Hence, we recommend WMI service should be on to use this function.
        /// </summary>
        /// <returns></returns>
        private static string GetSeedFromWMI()
        {
            // The order of these values is part of the seed; reordering them changes the
            // identifier of every machine.
            List<string> listResult = new List<string>();

            listResult.Add(SystemInfo.Get(SystemInfo.Type.ProcessorID));
            listResult.Add(SystemInfo.Get(SystemInfo.Type.BaseBoardSerialNumber));
            listResult.Add(SystemInfo.Get(SystemInfo.Type.BaseBoardManufacturer));
            listResult.Add(SystemInfo.Get(SystemInfo.Type.BaseBoardProduct));
            listResult.Add(SystemInfo.Get(SystemInfo.Type.BiosManufacturer));
            //Some machines returns DiskDriveSignature as random number every second. 
            //Which causes failure of license validation.
            listResult.Add(SystemInfo.Get(SystemInfo.Type.DiskDriveSignature));

            string seed = string.Empty;

            foreach (string result in listResult)
            {
                if (!String.IsNullOrEmpty(result))
                {
                    seed += result;
                }
            }

            return seed;
        }

        private static long GetLongFromBytes(byte[] bytes)
        {
            long longValue = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                longValue = (longValue << 8) + bytes[i];
            }

            return longValue;
        }

        /// <summary>
        /// Target network interface
        /// If WMI service is off, we can still generate device id value 
        /// based on one of network interface's MAC address.
        /// </summary>
        /// <param name="usedNIC"></param>
        /// <returns></returns>
        private static string GetSeedFromNIC(long preferedNIC, out long usedNIC)
        {
            log.Debug("No hardware information can be got. WMI service might be off.");
            string seed = string.Empty;
            NetworkInterface nic = null;

            try
            {
                var networkIDs = NetworkInterfaceInfo.GetAllNetworkInterfaces();
                // A stored number of zero can match an adapter whose address is all zero or empty.
                nic = networkIDs.FirstOrDefault(n => GetLongFromBytes(n.PhysicalAddress.GetAddressBytes()) == preferedNIC);

                if (nic == null)
                {
                    nic = networkIDs.FirstOrDefault(n => n.Type == NetworkInterfaceType.Ethernet && !NetworkInterfaceInfo.IsVirtual(n));
                }

                if (nic == null)
                {
                    nic = networkIDs.FirstOrDefault(n => n.Type == NetworkInterfaceType.Wireless80211);
                }

                if (nic == null)
                {
                    nic = networkIDs.FirstOrDefault(n => n.Type == NetworkInterfaceType.Ethernet);
                }

                // Can't find any, get first one
                if (nic == null)
                {
                    nic = networkIDs.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                log.Error("network interface doesn't exist");
            }

            if (nic != null)
            {
                seed += nic.PhysicalAddress;
            }

            usedNIC = (nic != null) ? GetLongFromBytes(nic.PhysicalAddress.GetAddressBytes()) : 0;

            return seed;
        }
    }
}
