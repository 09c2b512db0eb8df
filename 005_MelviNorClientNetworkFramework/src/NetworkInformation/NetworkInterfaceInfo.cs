using System;
using System.Collections.Generic;
using System.Linq;
using SystemNetworkInterface = System.Net.NetworkInformation.NetworkInterface;
using SystemNetworkInterfaceType = System.Net.NetworkInformation.NetworkInterfaceType;

namespace MelviNor.Client.NetworkFramework.NetworkInformation
{
    /// <summary>
    /// Lists the machine's network adapters that have a hardware address, in the order the system
    /// reports them (loopback and tunnel adapters have none and are left out).
    /// </summary>
    public static class NetworkInterfaceInfo
    {
        /// <summary>
        /// Address prefixes (OUI) that virtual machine products give their virtual adapters.
        /// </summary>
        private static readonly string[] VirtualPrefixes = { "000569", "000C29", "001C14", "005056", "080027", "00155D", "001C42" };

        /// <summary>
        /// Loopback and tunnel types are skipped first. Any other adapter without address bytes is
        /// dropped as well.
        /// </summary>
        public static IList<NetworkInterface> GetAllNetworkInterfaces()
        {
            var result = new List<NetworkInterface>();
            foreach (var nic in SystemNetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == SystemNetworkInterfaceType.Loopback
                    || nic.NetworkInterfaceType == SystemNetworkInterfaceType.Tunnel)
                {
                    continue;
                }
                var address = nic.GetPhysicalAddress();
                if (address == null || address.GetAddressBytes().Length == 0)
                {
                    continue;
                }
                result.Add(new NetworkInterface(nic.Description, GetType(nic.NetworkInterfaceType), address));
            }
            return result;
        }

        /// <summary>
        /// True when the description contains "virtual" in any case, or when the address starts
        /// with one of the listed prefixes.
        /// </summary>
        public static bool IsVirtual(NetworkInterface nic)
        {
            if (nic.Description != null && nic.Description.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            // The address text is hex digits without separators, such as "000C291A2B3C", and case
            // is ignored when matching.
            string address = nic.PhysicalAddress.ToString();
            return VirtualPrefixes.Any(prefix => address.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Every Ethernet variant maps to Ethernet; anything other than Ethernet or Wi-Fi becomes
        /// Other.
        /// </summary>
        private static NetworkInterfaceType GetType(SystemNetworkInterfaceType type)
        {
            switch (type)
            {
                case SystemNetworkInterfaceType.Ethernet:
                case SystemNetworkInterfaceType.Ethernet3Megabit:
                case SystemNetworkInterfaceType.FastEthernetT:
                case SystemNetworkInterfaceType.FastEthernetFx:
                case SystemNetworkInterfaceType.GigabitEthernet:
                    return NetworkInterfaceType.Ethernet;
                case SystemNetworkInterfaceType.Wireless80211:
                    return NetworkInterfaceType.Wireless80211;
                default:
                    return NetworkInterfaceType.Other;
            }
        }
    }
}
