// Stand-in for the PcapDotNet library, which no registry here serves. It holds only the members
// that BriroNia calls and hands the real capture on to SharpPcap and PacketDotNet.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using PcapDotNet.Packets;
using PcapDotNet.Packets.Ethernet;
using PcapDotNet.Packets.IpV4;
using PcapDotNet.Packets.Udp;
using SharpPcap;
using SharpPcap.LibPcap;

namespace PcapDotNet.Core
{
    public enum PacketDeviceOpenAttributes { None = 0, Promiscuous = 1 }

    public enum PacketCommunicatorReceiveResult { Ok, Timeout }

    public class DeviceAddress
    {
        /// <summary>Text such as "Internet 127.0.0.1".</summary>
        public string Address { get; internal set; }
    }

    public abstract class PacketDevice
    {
        internal LibPcapLiveDevice Device;

        public IList<DeviceAddress> Addresses
        {
            get
            {
                return Device.Addresses.Where(a => a.Addr != null && a.Addr.ipAddress != null)
                    .Select(a => new DeviceAddress { Address = "Internet " + a.Addr.ipAddress }).ToList();
            }
        }

        public PacketCommunicator Open(int snapshotLength, PacketDeviceOpenAttributes attributes, int readTimeout)
        {
            var mode = attributes == PacketDeviceOpenAttributes.Promiscuous ? DeviceModes.Promiscuous : DeviceModes.None;
            Device.Open(new DeviceConfiguration { Snaplen = snapshotLength, Mode = mode, ReadTimeout = readTimeout, Immediate = true });
            // Polled without blocking: a blocking read on Linux may outwait its timeout while no packet comes.
            Device.NonBlockingMode = true;
            return new PacketCommunicator(Device, readTimeout);
        }
    }

    public class LivePacketDevice : PacketDevice
    {
        public static IList<LivePacketDevice> AllLocalMachine
        {
            get { return LibPcapLiveDeviceList.New().Select(d => new LivePacketDevice { Device = d }).ToList(); }
        }
    }

    public class BerkeleyPacketFilter : IDisposable
    {
        internal string Text;
        /// <summary>
        /// Dispose frees nothing in this stub, while the real filter releases its compiled program
        /// when disposed.
        /// </summary>
        public void Dispose() { }
    }

    public class PacketCommunicator : IDisposable
    {
        readonly LibPcapLiveDevice device;
        readonly int readTimeout;

        internal PacketCommunicator(LibPcapLiveDevice device, int readTimeout)
        {
            this.device = device;
            this.readTimeout = readTimeout;
        }

        /// <summary>
        /// This stub only keeps the text, so a bad filter string fails later, in SetFilter, when
        /// the device compiles it. The real CreateFilter compiles the string at once.
        /// </summary>
        public BerkeleyPacketFilter CreateFilter(string filterString)
        {
            return new BerkeleyPacketFilter { Text = filterString };
        }

        public void SetFilter(BerkeleyPacketFilter filter)
        {
            device.Filter = filter.Text;
        }

        /// <summary>Waits up to the read timeout for the next packet; a packet that is not UDP over IPv4 has no IpV4.</summary>
        public PacketCommunicatorReceiveResult ReceivePacket(out Packet packet)
        {
            packet = null;
            PacketCapture capture;
            var waited = Stopwatch.StartNew();
            while (true)
            {
                lock (this)
                {
                    if (!device.Opened) return PacketCommunicatorReceiveResult.Timeout;
                    if (device.GetNextPacket(out capture) == GetPacketStatus.PacketRead) break;
                }
                if (waited.ElapsedMilliseconds >= readTimeout) return PacketCommunicatorReceiveResult.Timeout;
                Thread.Sleep(10);
            }
            var ip = capture.GetPacket().GetPacket().Extract<PacketDotNet.IPv4Packet>();
            var udp = ip == null ? null : ip.Extract<PacketDotNet.UdpPacket>();
            packet = new Packet();
            if (udp != null)
                packet.IpV4 = new IpV4Datagram
                {
                    Source = new IpV4Address(ip.SourceAddress.ToString()),
                    Destination = new IpV4Address(ip.DestinationAddress.ToString()),
                    Udp = new UdpDatagram { SourcePort = udp.SourcePort, DestinationPort = udp.DestinationPort, Payload = udp.PayloadData }
                };
            return PacketCommunicatorReceiveResult.Ok;
        }

        public void Dispose()
        {
            lock (this) device.Close();
        }
    }
}

namespace PcapDotNet.Core.Extensions
{
    public static class LivePacketDeviceExtensions
    {
        public static MacAddress GetMacAddress(this LivePacketDevice device)
        {
            PhysicalAddress mac = device.Device.MacAddress ?? NetworkInterface.GetAllNetworkInterfaces()
                .First(i => i.Name == device.Device.Name).GetPhysicalAddress();
            ulong value = 0;
            foreach (byte b in mac.GetAddressBytes().Concat(new byte[6]).Take(6)) value = value << 8 | b;
            return new MacAddress(value);
        }
    }
}

namespace PcapDotNet.Packets
{
    public class Packet
    {
        public IpV4Datagram IpV4 { get; internal set; }
    }
}

namespace PcapDotNet.Packets.Ethernet
{
    public struct MacAddress
    {
        readonly ulong value;

        public MacAddress(ulong value) { this.value = value; }

        /// <summary>Six hex bytes separated by colons, e.g. "00:20:FE:00:00:01".</summary>
        public MacAddress(string address)
        {
            value = address.Split(':').Aggregate(0UL, (v, part) => v << 8 | Convert.ToByte(part, 16));
        }

        public ulong ToValue() { return value; }

        public override string ToString()
        {
            ulong v = value;
            return string.Join(":", Enumerable.Range(0, 6).Select(i => ((v >> (8 * (5 - i))) & 0xFF).ToString("X2")));
        }
    }
}

namespace PcapDotNet.Packets.IpV4
{
    public struct IpV4Address
    {
        readonly uint value;

        public IpV4Address(uint value) { this.value = value; }

        public IpV4Address(string address)
        {
            value = IPAddress.Parse(address).GetAddressBytes().Aggregate(0U, (v, b) => v << 8 | b);
        }

        public override string ToString()
        {
            uint v = value;
            return string.Join(".", new[] { 24, 16, 8, 0 }.Select(s => (v >> s) & 0xFF));
        }
    }

    public class IpV4Datagram
    {
        public IpV4Address Source { get; internal set; }
        public IpV4Address Destination { get; internal set; }
        public UdpDatagram Udp { get; internal set; }
    }
}

namespace PcapDotNet.Packets.Udp
{
    public class UdpDatagram
    {
        public ushort SourcePort { get; internal set; }
        public ushort DestinationPort { get; internal set; }
        public byte[] Payload { get; internal set; }
    }
}
