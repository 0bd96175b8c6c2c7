// Stand-in for ListNetworkComputers.NetworkBrowser (a helper that no registry serves): lists the
// computers this machine can see on its network (AudioDevice.CuesAndChannelModes.cs scans them for EcoMixers).
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace ListNetworkComputers
{
    /// <summary>Lists this machine and the neighbours in its ARP table, by host name where one resolves.</summary>
    public class NetworkBrowser
    {
        private const string ArpTable = "/proc/net/arp";

        public static List<string> getNetworkComputers()
        {
            List<string> computers = new List<string>();
            computers.Add(Dns.GetHostName());
            if (!File.Exists(ArpTable))
            {
                return computers;
            }
            // Lines after the header: "IP address  HW type  Flags  HW address  Mask  Device"; flags 0x0 is an incomplete entry.
            string[] lines = File.ReadAllLines(ArpTable);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 3 || fields[2] == "0x0")
                {
                    continue;
                }
                string name = fields[0];
                try
                {
                    name = Dns.GetHostEntry(IPAddress.Parse(fields[0])).HostName;
                }
                catch (System.Net.Sockets.SocketException)
                {
                }
                if (!computers.Contains(name))
                {
                    computers.Add(name);
                }
            }
            return computers;
        }
    }
}
