using System;
using System.Threading;
using PcapDotNet.Core;
using PcapDotNet.Packets;

namespace BriroNia
{
    /// <summary>
    /// Background loop that hands each UDP packet of the open capture to a handler; it ends when the capture is closed.
    /// </summary>
    public class PacketReceiver
    {
        APManager.ResponseHandler handler;

        public PacketReceiver(APManager.ResponseHandler handler)
        {
            this.handler = handler;
        }

        public void Start()
        {
            // A background thread, so the capture loop never keeps the process alive at exit.
            Thread th = new Thread(Receive);
            th.IsBackground = true;
            th.Start();
        }

        void Receive()
        {
            PacketCommunicator comm = PCapManager.PCapComm;
            // comm is read once. Replacing or clearing PCapManager.PCapComm ends this loop.
            while (comm != null && PCapManager.PCapComm == comm)
            {
                Packet packet;
                try
                {
                    // Timeouts and non-IPv4 packets are skipped without leaving the loop.
                    if (comm.ReceivePacket(out packet) != PacketCommunicatorReceiveResult.Ok || packet.IpV4 == null) continue;
                    var udp = packet.IpV4.Udp;
                    handler(new PacketInfo
                    {
                        Source = packet.IpV4.Source.ToString(),
                        Destination = packet.IpV4.Destination.ToString(),
                        SourcePort = udp.SourcePort,
                        DestinationPort = udp.DestinationPort,
                        Payload = udp.Payload
                    });
                }
                catch (Exception e)
                {
                    // An exception from one packet or from the handler is logged, and the loop
                    // goes on.
                    Logger.ToLog("PacketReceiver: " + e.Message);
                }
            }
        }
    }
}
