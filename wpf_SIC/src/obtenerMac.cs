/*
 * Builds a device identifier. It prefers an Ethernet MAC address, then a wireless one, then a
 * 3-Mbit Ethernet one, and falls back to the processor ID from WMI. tipoTarjeta records the best
 * adapter kind found so far: 99 for none, 1 for Ethernet, 2 for wireless. A better kind stops
 * weaker kinds from overwriting the result. The WMI fallback runs only when adapters exist but
 * none produced an address. When no adapters exist, the method returns an empty string.
 */
using wpf_SIC.App_Code.Business;
using System;
using System.Management;
using System.Net.NetworkInformation;

public class obtenerMac : bsn
{
    /// <summary>
    /// Obtener la direccion MAC
    /// </summary>
    public static String obtenerDireccionMacInstalable()
    {
        string macAddresses = string.Empty;
        // 99 means no adapter has been chosen yet. The 3-Mbit branch never changes this value, so
        // a later wireless or Ethernet adapter can still replace its address.
        int tipoTarjeta = 99;
        NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

        if (nics == null || nics.Length < 1)
        {
            Console.WriteLine(" No network interfaces found.");
            return macAddresses;
        }

        foreach (NetworkInterface adapter in nics)
        {
            if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();

                // The first Ethernet adapter is taken whatever its status. A later Ethernet
                // adapter replaces it only when it is Up, so the result is the last Up Ethernet
                // adapter after the first one, or the first one if none of those is Up.
                if (tipoTarjeta != 1)
                {
                    macAddresses = address.ToString();
                    tipoTarjeta = 1;
                }
                else
                {
                    if (tipoTarjeta == 1 && adapter.OperationalStatus == OperationalStatus.Up)
                    {
                        macAddresses = address.ToString();
                        tipoTarjeta = 1;
                    }
                }
            }
            else if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && tipoTarjeta != 1)
            {
                PhysicalAddress address2 = adapter.GetPhysicalAddress();

                macAddresses = address2.ToString();
                tipoTarjeta = 2;
            }

            else if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit && tipoTarjeta != 1 && tipoTarjeta != 2)
            {
                PhysicalAddress address2 = adapter.GetPhysicalAddress();

                macAddresses = address2.ToString();
            }
        }

        // PhysicalAddress.ToString gives hex digits with no separators, so an empty string means
        // no usable adapter matched.
        if (macAddresses == "")
        {
            ManagementObjectSearcher mos = new ManagementObjectSearcher("Select ProcessorId From Win32_processor");
            foreach (ManagementObject mo in mos.Get())
            {
                macAddresses = mo["ProcessorId"].ToString();
                // Keeps 12 characters so the fallback has the same length as a MAC address. Only
                // the first processor returned is used, because of the break.
                macAddresses = Right(macAddresses, 12);
                break;
            }
        }

        return macAddresses;
    }

    /// <summary>
    /// The size check compares against 12, not against length, so the substring happens only for
    /// inputs longer than 12 characters. For a 16-character ID and a length of 12, start is 16 - 12
    /// = 4, which keeps the last 12 characters.
    /// </summary>
    public static string Right(string param, int length)
    {
        if (param.Length > 12)
        {
            int start = param.Length - length;
            string result = param.Substring(start, length);
            return result;
        }
        else
        {
            return param;
        }
    }
}
