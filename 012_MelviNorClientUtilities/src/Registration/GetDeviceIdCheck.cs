/*
 * Reports whether this machine yields the hardware data a device identifier would be built from,
 * without building or saving one. GetDeviceIdPossible reloads the settings and copies the saved
 * previous-identifier hash and adapter number into static fields. It then checks the WMI hardware
 * values. Only when all of them are empty does it fall back to looking for a network adapter,
 * preferring the one whose packed address equals the saved adapter number.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelviNor.Client.NetworkFramework.NetworkInformation;
using MelviNor.Client.Utilities.Configuration;
using MelviNor.Client.Utilities.Registration.ToolBox;

namespace MelviNor.Client.Utilities.Registration
{
    public class GetDeviceIdCheck
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static string hashedDeviceIDLastRun = null;
        /// <summary>
        /// Adapter address packed by GetLongFromBytes; 0 when none is saved or the settings section
        /// is missing.
        /// </summary>
        private static long deviceIdAdapter = 0;

        public static bool GetDeviceIdPossible()
        {
            LoadDeviceId(out hashedDeviceIDLastRun, out deviceIdAdapter);

            return GetDeviceIdSuccess();
        }

        /// <summary>
        /// Device ID that exists from OldDeviceID
        /// </summary>
        private static void LoadDeviceId(out string hashedDeviceID, out long deviceIdAdapter)
        {
            // Load configuration from the file or another storage into configuration section.
            UtilitySettings.Default.Load();

            // A missing section yields null and 0 instead of throwing, so the adapter search
            // starts with a preference of 0.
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
        /// Can Device ID be generated?
        /// </summary>
        /// <returns></returns>
        private static bool GetDeviceIdSuccess()
        {
            bool retVal = false;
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

            // Non-empty values are joined without a separator, so the seed is empty only when
            // every query returned null or empty.
            foreach (string result in listResult)
            {
                if (!String.IsNullOrEmpty(result))
                {
                    seed += result;
                }
            }

            // The disk signature is queried again; with hardware data present, success still needs
            // this value, e.g. a processor ID with no signature gives false.
            string DeviceIDSource2 = SystemInfo.Get(SystemInfo.Type.DiskDriveSignature);

            if (!String.IsNullOrEmpty(seed))
            {
                if (!String.IsNullOrEmpty(DeviceIDSource2))
                {
                    retVal = true;
                }
            }
            else
            {
                // The chosen adapter number is discarded; any adapter whose address string is
                // non-empty counts as success.
                long usedNIC = 0;
                if (!String.IsNullOrEmpty(GetSeedFromNIC(deviceIdAdapter, out usedNIC)))
                {
                    retVal = true;
                }
            }

            return retVal;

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
                var networkIeds = NetworkInterfaceInfo.GetAllNetworkInterfaces();
                // A preference of 0 also matches an interface whose address has no bytes or only
                // zero bytes, since those pack to 0 too.
                nic = networkIeds.FirstOrDefault(n => GetLongFromBytes(n.PhysicalAddress.GetAddressBytes()) == preferedNIC);

                if (nic == null)
                {
                    nic = networkIeds.FirstOrDefault(n => n.Type == NetworkInterfaceType.Ethernet && !NetworkInterfaceInfo.IsVirtual(n));
                }

                if (nic == null)
                {
                    nic = networkIeds.FirstOrDefault(n => n.Type == NetworkInterfaceType.Wireless80211);
                }

                if (nic == null)
                {
                    nic = networkIeds.FirstOrDefault(n => n.Type == NetworkInterfaceType.Ethernet);
                }

                // Can't find any, get first one
                if (nic == null)
                {
                    nic = networkIeds.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // On failure nic stays null, so the method returns an empty seed and a usedNIC of
                // 0.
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

        private static long GetLongFromBytes(byte[] bytes)
        {
            long longValue = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                // Packs bytes most significant first: 00-1A-2B-3C-4D-5E becomes 0x001A2B3C4D5E; an
                // empty array gives 0, and bytes past the eighth shift earlier ones out.
                longValue = (longValue << 8) + bytes[i];
            }

            return longValue;
        }
    }
}
