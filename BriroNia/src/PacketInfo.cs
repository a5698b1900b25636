/*
 * A plain container for one packet's source and destination text, its two UDP ports and its
 * payload bytes; the constructor sets no field.
 */
using System;
using PcapDotNet.Core;
using PcapDotNet.Core.Extensions;
using PcapDotNet.Packets;
using PcapDotNet.Packets.Ethernet;
using PcapDotNet.Packets.IpV4;
using PcapDotNet.Packets.Udp;

namespace BriroNia
{
    public class PacketInfo
    {
        public string Source;
        public string Destination;
        public UInt16 SourcePort;
        public UInt16 DestinationPort;
        public byte[] Payload;

        public PacketInfo()
        {
        }
    }
}
