using System.Text;
using BriroNia;

namespace ProtocolHandler
{
    public class CNETICF
    {
        public const int ID_TX = 0;
        public const int ID_RX = 1;
        /// <summary>Signature that starts every TF6 packet.</summary>
        public static readonly byte[] HEADER = Encoding.ASCII.GetBytes("TF6z");
    }

    public enum NET_PROTOCOL_OPCODE
    {
    }

    /// <summary>
    /// One received TF6 packet: payload is filled by the receiver, the other fields by TFUnformatter.UnformatData.
    /// </summary>
    public struct TFPacketData
    {
        public byte[] payload;
        public string signature;
        public string product_id;
        public int seq_id;
        public NET_PROTOCOL_CMDTYPE command_type;
        public NET_PROTOCOL_OPCODE op_code;
        public byte[] msg;
    }
}
