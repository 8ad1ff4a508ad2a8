// Stand-in for OpenNETCF.Net (OpenNETCF Smart Device Framework), which no registry serves.
// Ping hands on to System.Net.NetworkInformation.Ping. The network interfaces are the
// machine's own; one WirelessZeroConfigNetworkInterface stands for the handheld's Wi-Fi
// adapter, with the access points "in the air" read from accesspoints.txt beside this
// assembly (one per line: name;channel;authentication;key).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace OpenNETCF.Net.NetworkInformation
{
    public enum IPStatus { Success, TimedOut, Unknown }

    public class PingReply
    {
        public IPStatus Status { get; internal set; }
    }

    public class Ping : IDisposable
    {
        private readonly System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();

        public PingReply Send(string hostNameOrAddress, int timeout)
        {
            System.Net.NetworkInformation.PingReply reply = ping.Send(hostNameOrAddress, timeout);
            IPStatus status = reply.Status == System.Net.NetworkInformation.IPStatus.Success ? IPStatus.Success
                : reply.Status == System.Net.NetworkInformation.IPStatus.TimedOut ? IPStatus.TimedOut : IPStatus.Unknown;
            return new PingReply { Status = status };
        }

        public void Dispose()
        {
            ping.Dispose();
        }
    }

    public enum AuthenticationMode { Open, Shared, AutoUnknown, WPA, WPAPSK, WPANone, WPA2, WPA2PSK }

    public class AccessPoint
    {
        public string Name { get; internal set; }
        public int Channel { get; internal set; }
        public AuthenticationMode AuthenticationMode { get; internal set; }
        internal string Key;
    }

    public class IPInterfaceProperties
    {
    }

    public enum OperationalStatus { Up, Down }

    public interface INetworkInterface
    {
        IPAddress CurrentIpAddress { get; }
        OperationalStatus OperationalStatus { get; }
        System.Net.NetworkInformation.PhysicalAddress GetPhysicalAddress();
        IPInterfaceProperties GetIPProperties();
        void DhcpRenew();
    }

    public class NetworkInterface : INetworkInterface
    {
        protected readonly System.Net.NetworkInformation.NetworkInterface host;

        internal NetworkInterface(System.Net.NetworkInformation.NetworkInterface host)
        {
            this.host = host;
        }

        public virtual IPAddress CurrentIpAddress
        {
            get
            {
                return host.GetIPProperties().UnicastAddresses
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Any;
            }
        }

        public virtual OperationalStatus OperationalStatus
        {
            get { return host.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up ? OperationalStatus.Up : OperationalStatus.Down; }
        }

        public virtual System.Net.NetworkInformation.PhysicalAddress GetPhysicalAddress()
        {
            return host.GetPhysicalAddress();
        }

        /// <summary>
        /// In this stub this returns an empty properties object, whereas in OpenNETCF it describes
        /// the interface's addresses.
        /// </summary>
        public virtual IPInterfaceProperties GetIPProperties()
        {
            return new IPInterfaceProperties();
        }

        /// <summary>
        /// Does nothing in this stub, whereas in OpenNETCF it renews the adapter's DHCP lease.
        /// </summary>
        public virtual void DhcpRenew()
        {
        }

        private static WirelessZeroConfigNetworkInterface adapter;

        public static INetworkInterface[] GetAllNetworkInterfaces()
        {
            List<INetworkInterface> all = new List<INetworkInterface>();
            System.Net.NetworkInformation.NetworkInterface uplink = null;
            foreach (System.Net.NetworkInformation.NetworkInterface ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                NetworkInterface own = new NetworkInterface(ni);
                all.Add(own);
                bool up = ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up && !IPAddress.Any.Equals(own.CurrentIpAddress);
                if (up && (uplink == null || uplink.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback))
                    uplink = ni;
            }
            // The Wi-Fi adapter stands on the machine's own link (the loopback one when there is no other).
            if (adapter == null)
                adapter = new WirelessZeroConfigNetworkInterface(uplink ?? System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()[0]);
            all.Add(adapter);
            return all.ToArray();
        }
    }

    public class WirelessZeroConfigNetworkInterface : NetworkInterface
    {
        private readonly Dictionary<string, string> preferred = new Dictionary<string, string>();
        private string associated;

        internal WirelessZeroConfigNetworkInterface(System.Net.NetworkInformation.NetworkInterface host)
            : base(host)
        {
        }

        public AccessPoint[] NearbyAccessPoints
        {
            get
            {
                string file = Path.Combine(Path.GetDirectoryName(typeof(AccessPoint).Assembly.Location), "accesspoints.txt");
                List<AccessPoint> points = new List<AccessPoint>();
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] f = line.Split(';');
                    if (f.Length < 4 || line.StartsWith("#"))
                        continue;
                    points.Add(new AccessPoint
                    {
                        Name = f[0],
                        Channel = int.Parse(f[1]),
                        AuthenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), f[2]),
                        Key = f[3]
                    });
                }
                return points.ToArray();
            }
        }

        public override IPAddress CurrentIpAddress
        {
            get { return associated == null ? IPAddress.Any : base.CurrentIpAddress; }
        }

        public override OperationalStatus OperationalStatus
        {
            get { return associated == null ? OperationalStatus.Down : OperationalStatus.Up; }
        }

        /// <summary>Adds (or replaces) a preferred network with its key.</summary>
        public bool AddPreferredNetwork(string ssid, string key, AuthenticationMode mode)
        {
            // In this stub the authentication mode is ignored, the entry is kept only in memory
            // and the call always succeeds, whereas in OpenNETCF it is written to the adapter's
            // Wireless Zero Config preferred list.
            preferred[ssid] = key ?? string.Empty;
            return true;
        }

        /// <summary>Associates with a preferred network that is in the air, when its key opens it.</summary>
        public bool ConnectToPreferredNetwork(string ssid)
        {
            AccessPoint ap = NearbyAccessPoints.FirstOrDefault(p => p.Name == ssid);
            if (ap == null || !preferred.ContainsKey(ssid))
                return false;
            if (ap.AuthenticationMode != AuthenticationMode.Open && preferred[ssid] != ap.Key)
                return false;
            associated = ssid;
            return true;
        }
    }
}
