using System.Net.NetworkInformation;

namespace MelviNor.Client.NetworkFramework.NetworkInformation
{
    /// <summary>
    /// Kind of a network adapter, as far as the device identifier tells adapters apart.
    /// </summary>
    public enum NetworkInterfaceType
    {
        Other,
        Ethernet,
        Wireless80211
    }

    /// <summary>
    /// A network adapter that has a hardware (MAC) address.
    /// </summary>
    public class NetworkInterface
    {
        public string Description { get; private set; }

        public NetworkInterfaceType Type { get; private set; }

        public PhysicalAddress PhysicalAddress { get; private set; }

        internal NetworkInterface(string description, NetworkInterfaceType type, PhysicalAddress physicalAddress)
        {
            Description = description;
            Type = type;
            PhysicalAddress = physicalAddress;
        }
    }
}
