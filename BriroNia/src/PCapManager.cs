/*
 * Keeps one process-wide packet-capture session in static fields. InitPcap finds the capture
 * device that owns a given local IPv4 address, records that address and the device's MAC in
 * LocalNetInfo, then opens the device and applies a BPF filter. Close tears the session down so
 * that InitPcap can open one again. SetFilter and other users of PCapComm need the session to be
 * open first.
 */
using System;
using System.Net;
using System.Linq;
using System.Collections.Generic;

using PcapDotNet.Core;
using PcapDotNet.Core.Extensions;
using PcapDotNet.Packets;
using PcapDotNet.Packets.Ethernet;
using PcapDotNet.Packets.IpV4;

namespace BriroNia
{
    public class PCapManager
    {
        public static NetInfo LocalNetInfo = new NetInfo(0);
        public static PacketDevice PCapDevice = null;
        public static PacketCommunicator PCapComm = null;
        public static PacketReceiver PacketReceiverMain = null;
        public static bool Opened = false;

        public static void SetFilter(string filterString)
        {
            using (BerkeleyPacketFilter filter = PCapComm.CreateFilter(filterString))
            {
                PCapComm.SetFilter(filter);
            }
        }
        /// <summary>
        /// Opens only when nothing is open yet: promiscuous mode, up to 65536 bytes captured per
        /// packet, and a 1000 ms read timeout. A later call with another device keeps the first
        /// session and only changes its filter, and an empty filter leaves the current one in
        /// place.
        /// </summary>
        public static void OpenIf(PacketDevice dev, string filterString="")
        {
            if (!Opened){
                PCapComm = dev.Open(65536, PacketDeviceOpenAttributes.Promiscuous, 1000);
                Opened = true;
            }
            if (!string.IsNullOrEmpty(filterString)){
                SetFilter(filterString);
            }
        }

        public static void InitPcap(string localIP, string filterString = "")
        {
            Logger.ToLog("InitPCap");
            PCapDevice = GetIFDevByIP(localIP);
            if (PCapDevice == null)
            {
                throw new Exception("PCapDevice null");
            }

            InitLocalNetInfo(localIP, PCapDevice);

            if (string.IsNullOrEmpty(filterString))
            {
                OpenIf(PCapDevice, "udp and port " + NetUtil.CMD_PORT + " and dst " + localIP);
            }
            else
            {
                OpenIf(PCapDevice, filterString);
            }
        }

        /// <summary>
        /// Expects an open session. Resetting Opened to false lets the next OpenIf open a device
        /// again.
        /// </summary>
        public static void Close()
        {
            PCapComm.Dispose();
            PCapComm = null;
            PCapDevice = null;
            Opened = false;
        }

        public static void InitLocalNetInfo(string ip, PacketDevice dev)
        {
            LocalNetInfo.s_ip = ip;
            IPAddress at = IPAddress.Parse(ip);
            LocalNetInfo.ipa_ip = at;
            LocalNetInfo.bs_ip = at.GetAddressBytes();
            LocalNetInfo.ipv4_ip = new IpV4Address(ip);
            // The device must be a LivePacketDevice, since the MAC is read from it.
            LivePacketDevice ld = dev as LivePacketDevice;

            LocalNetInfo.ma_mac = ld.GetMacAddress();
            LocalNetInfo.s_mac = LocalNetInfo.ma_mac.ToString();
            UInt64 v = LocalNetInfo.ma_mac.ToValue();
            byte[] bsmac64 = BitConverter.GetBytes(v);
            //ma.ToValue returns the 48bit address as an integer.
            //convert it to array of bytes in big endian
            for (int j = 5; j >= 0; j--)
            {
                // BitConverter writes the value least significant byte first on little-endian
                // hosts, so copying bytes 5 down to 0 yields network order. For 00:20:FE:01:02:03
                // the value's bytes are 03 02 01 FE 20 00, copied back as 00 20 FE 01 02 03.
                // bs_mac must already hold six bytes, which NetInfo(0) provides.
                LocalNetInfo.bs_mac[5-j] = bsmac64[j];
            }
        }

        /// <summary>
        /// Returns the first device with a matching address, or null when none matches.
        /// </summary>
        public static LivePacketDevice GetIFDevByIP(string ip)
        {
            IList<LivePacketDevice> allDevices = LivePacketDevice.AllLocalMachine;

            Logger.ToLog("GetIFDevByIP: allDevices count=" + allDevices.Count());
            for (int i = 0; i != allDevices.Count(); i++)
            {
                foreach (DeviceAddress addr in allDevices[i].Addresses)
                {
                    Logger.ToLog("address=" + addr.Address.ToString());
                    // The address text is a family name, a space and the IP, e.g. "Internet 127.0.0.1".
                    if (addr.Address.ToString().EndsWith(" " + ip))
                    {
                        return allDevices[i];
                    }
                }
            }

            return null;
        }
    }
}
