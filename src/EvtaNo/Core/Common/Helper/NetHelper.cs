/*
 * Collects the IP addresses of interfaces that are up, keeps addresses whose duplicate-address
 * state is Preferred, and ranks them by how many gateways their interface has. MyIP picks the
 * first IPv4 address in that ranking that is not loopback and whose first byte is not 169.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.AspNetCore.Http;

namespace EvtaNo.Core.Common.Helper;

public static class NetHelper
{
    /// <summary>
    /// 获得所有非泛回送，按网关数倒排序
    /// </summary>
    /// <returns></returns>
    public static IEnumerable<IPAddress> GetIPs()
    {
        var list = new Dictionary<UnicastIPAddressInformation, int>();
        foreach (var item in GetActiveInterfaces())
        {
            // Interfaces without unicast addresses add nothing, and every address of one interface
            // shares that interface's gateway count.
            if (item == null || item.UnicastAddresses.Count <= 0) { continue; }
            int count = item.GatewayAddresses.Count;
            foreach (var it in item.UnicastAddresses)
            {
                // If reading the detection state throws, the address is kept rather than skipped.
                try
                {
                    if (it.DuplicateAddressDetectionState != DuplicateAddressDetectionState.Preferred)
                    {
                        continue;
                    }
                }
                catch { }

                list.Add(it, count);
            }
        }

        // Sorted by gateway count, highest first, e.g. addresses of an interface with 1 gateway
        // come before those of an interface with 0.
        return (from e in list orderby e.Value descending select e.Key.Address).ToList();
    }

    /// <summary>
    /// 获得所有活动的网卡信息
    /// </summary>
    /// <returns></returns>
    public static IEnumerable<IPInterfaceProperties> GetActiveInterfaces()
    {
        foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (card.OperationalStatus == OperationalStatus.Up)
            {
                IPInterfaceProperties? properties = card.GetIPProperties();

                if (properties != null)
                {
                    yield return properties;
                }
            }
        }
    }

    /// <summary>
    /// GetIP:IP4
    /// </summary>
    /// <returns></returns>
    public static IPAddress? MyIP()
    {
        return GetIPs().FirstOrDefault(ip => ip.IsIPv4() && !IPAddress.IsLoopback(ip) && ip.GetAddressBytes()[0] != 169);
    }


    /// <summary>
    /// 是不是IPv4 Address
    /// </summary>
    /// <param name="address"></param>
    /// <returns></returns>
    public static bool IsIPv4(this IPAddress address)
    {
        return address.AddressFamily == AddressFamily.InterNetwork;
    }

}
