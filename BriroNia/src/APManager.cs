using System.Net;

namespace BriroNia
{
    /// <summary>
    /// Snapshot requests to TXs on port 7777; the frames come back to this host's port 7777.
    /// </summary>
    public class APManager
    {
        public const int SNAPSHOT_PORT = 7777;

        public delegate void ResponseHandler(PacketInfo packet);

        /// <summary>
        /// Asks the TX for count frames, one every second seconds; count 0 asks it to stop.
        /// </summary>
        public static void SendSnapshot(NetInfo tx, int second, int count)
        {
            byte[] bs = new byte[16];
            int offset = NetUtil.FillHeader(ref bs, 0, 0xFFFF);
            bs[offset++] = 0x00;
            bs[offset++] = 0x03;
            bs[offset++] = 0x00;
            bs[offset++] = 0x02;
            bs[offset++] = (byte)second;
            bs[offset++] = (byte)count;
            NetUtil.UdpQuery.Send(bs, offset, new IPEndPoint(tx.ipa_ip, SNAPSHOT_PORT));
        }

        public static void SendSnapshot(AVInfo tx, int second, int count)
        {
            SendSnapshot(new NetInfo(tx.ip, tx.mac), second, count);
        }
    }
}
