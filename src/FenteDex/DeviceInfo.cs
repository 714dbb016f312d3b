using System.Net.NetworkInformation;
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// What the login tells the login service about the device.
    /// </summary>
    public static class DeviceInfo
    {
        public static readonly string clientType = LoginManager.TYPE_PC;

        /// <summary>
        /// "None" when there is no network, else "Wifi" or "Mobile".
        /// </summary>
        public static string netWork
        {
            get
            {
                switch (Application.internetReachability)
                {
                    case NetworkReachability.NotReachable:
                        return "None";
                    case NetworkReachability.ReachableViaLocalAreaNetwork:
                        return "Wifi";
                    default:
                        return "Mobile";
                }
            }
        }

        public static string GetSystemInfo()
        {
            return string.Format("{0}|{1}MB", System.Environment.OSVersion.VersionString, SystemInfo.systemMemorySize);
        }

        /// <summary>
        /// The first network card's address, as 12 hex digits; empty when there is none.
        /// </summary>
        public static string GetMacAddress()
        {
            foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (card.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    return card.GetPhysicalAddress().ToString();
                }
            }
            return string.Empty;
        }
    }
}
