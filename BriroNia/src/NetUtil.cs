/*
 * Builds and checks the byte messages of a UDP command protocol and looks up local addressing.
 * Every message starts with the ten-byte header from FillHeader. FormatConsoleCommandMessage and
 * FormatDiscoveryMessage then add a two-byte command code, a two-byte big-endian size counting
 * only the bytes after it, and their own fields, patching the size in once the body is written.
 * CheckHeader matches the magic text on received data, and the remaining helpers return address
 * bytes, an interface's MAC text or the host's first IPv4 address.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using PcapDotNet.Core;
using PcapDotNet.Core.Extensions;
using PcapDotNet.Packets;
using PcapDotNet.Packets.Ethernet;
using PcapDotNet.Packets.IpV4;
using System.Collections.Generic;
using System.Linq;
using PcapDotNet.Packets.Udp;


namespace BriroNia
{
    public class NetUtil
    {
        /// <summary>
        /// Status values are single-character strings, not numbers.
        /// </summary>
        public const string STATUS_ON = "1";
        public const string STATUS_OFF = "0";
        public const string STATUS_ON_WITHTX = "2";
        public const string BEACON_MAC_PREFIX = "00:20:FE";
        /// <summary>
        /// PCapManager's default capture filter listens on this port.
        /// </summary>
        public const UInt16 CMD_PORT = 48689;
        /// <summary>
        /// One static UdpClient is shared by every caller, and BroadcastIP starts as four zero
        /// bytes.
        /// </summary>
        public static UdpClient UdpQuery = new UdpClient();
        public static byte[] BroadcastIP = new byte[4];

        /// <summary>
        /// Returns null for unparsable text, so callers must check the result before indexing it.
        /// </summary>
        public static byte[] GetAddressBytes(string ip)
        {
            IPAddress add;
            if (IPAddress.TryParse(ip, out add))
            {
                return add.GetAddressBytes();
            }
            return null;
        }

        public static string GetMacAddressString(string if_id)
        {
            NetworkInterface[] infList = NetworkInterface.GetAllNetworkInterfaces();
            string[] bstr = new string[6];
            foreach (NetworkInterface i in infList)
            {
                // Matches when the interface Id appears anywhere inside if_id, so a device name
                // that wraps the Id still finds it; the first match wins.
                if (if_id.IndexOf(i.Id) < 0)
                {
                    continue;
                }

                PhysicalAddress pa = i.GetPhysicalAddress();
                byte[] ba = pa.GetAddressBytes();
                for (int j = 0; j < ba.Length; j++)
                {
                    bstr[j] = string.Format("{0:X2}", ba[j]);
                }
                break;
            }

            // With no match every slot is null and the result is ":::::". A six-byte address gives
            // text such as 00:20:FE:01:02:03.
            return string.Join(":", bstr);
        }
       

        /// <summary>
        /// Decodes four bytes at startIndex with the default encoding and compares them with the
        /// magic text. Fewer than four bytes from startIndex makes GetString throw.
        /// </summary>
        public static bool CheckHeader(byte[] bs, int startIndex)
        {
            int pos = startIndex;
            string sheader = Encoding.Default.GetString(bs, pos, 4);
            if (sheader != "AV9z") return false;
            return true;
        }

        /// <summary>
        /// Writes ten bytes: the four magic characters, 0xFF 0xFF, two zero bytes, then sequenceID
        /// high byte first, so 0x1234 ends with 0x12 0x34. The return value is startIndex + 10.
        /// </summary>
        public static int FillHeader(ref byte[] bs, int startIndex, UInt16 sequenceID)
        {
            int offset = startIndex;
            //header 6 bytes
            bs[offset++] = (byte)'A';
            bs[offset++] = (byte)'V';
            bs[offset++] = (byte)'9';
            bs[offset++] = (byte)'z';

            //filesequenceid
            bs[offset++] = 0xFF;
            bs[offset++] = 0xFF;

            //FAlgorithm
            bs[offset++] = 0;

            //FirstPacket
            bs[offset++] = 0;

            bs[offset++] = (byte)(sequenceID / 0x100);
            bs[offset++] = (byte)(sequenceID % 0x100);

            return offset;   // return next index
        }

        public static byte[] FormatConsoleCommandMessage(UInt16 sourcePort, string command, bool waitForResponse = false)
        {
            byte[] commandBytes = Encoding.Default.GetBytes(command);

            // There are 17 fixed bytes: ten of header, two of command code, two of size, one flag
            // and two of response port. The command bytes follow.
            byte[] result = new byte[17 + commandBytes.Length];
            int offset = FillHeader(ref result, 0, 0xFFFF);

            //OCSP section (12 Bytes)
            //2 command fixed
            result[offset++] = 0x00;
            result[offset++] = 0x02;

            //starts with command size
            int offsetSize = offset;
            int iSize = 0;
            offset += 2;

            //48 reserved and wait_for_response
            if (waitForResponse)
            {
                result[offset++] = 0x01;
            }
            else
            {
                result[offset++] = 0x00;
            }
            iSize++;	//size += 1;

            //47-46  responsePort
            result[offset++] = (byte)(sourcePort / 0x100);
            result[offset++] = (byte)(sourcePort % 0x100);
            iSize += 2;	//size += 2;

            //45 - ...  actual console command
            System.Array.Copy(commandBytes, 0, result, offset, commandBytes.Length);
            iSize += commandBytes.Length;	//size += command.Length;

            // assign command size
            result[offsetSize] = (byte)(iSize / 256);	// size high
            result[offsetSize + 1] = (byte)(iSize % 256);  // size low

            return result;
        }

        public static byte[] FormatDiscoveryMessage(UInt16 sourcePort, List<string> excludedIPs)
        {
            int excludedCount = 0;
            if (excludedIPs != null)
            {
                excludedCount = excludedIPs.Count;
            }
            // There are 20 fixed bytes: ten of header, two of command code, two of size, three
            // magic characters, two of port and one count byte. Each excluded address adds four
            // more.
            byte[] result = new byte[20 + excludedCount * 4];
            int offset = FillHeader(ref result, 0, 0xFFFF);

            //OCSP section (18 Bytes)
            //2 command fixed
            result[offset++] = 0x00;
            result[offset++] = 0x01;

            //starts with command size
            int offsetSize = offset;
            int iSize = 0;
            offset += 2;

            //9 magic words
            result[offset++] = (byte)'*';
            iSize++;	//size++
            result[offset++] = (byte)'M';
            iSize++;	//size++
            result[offset++] = (byte)'U';
            iSize++;	//size++

            //3 port
            result[offset++] = (byte)(sourcePort / 0x100);
            result[offset++] = (byte)(sourcePort % 0x100);
            iSize += 2;	//size += 2;

            //1 total searched

            int sizeKey = offset;
            result[offset++] = 0;
            iSize++;	//size++

            // N IP (can be ommited if no excluded IP)
            if (excludedCount > 0)
            {
                // The count restarts so that only addresses that parse are counted, and skipped
                // entries leave their reserved bytes zero at the end of the array. With two
                // entries, one unparsable, the array is 28 bytes, the count byte is 1 and the size
                // is 3 + 2 + 1 + 4 = 10.
                excludedCount = 0;
                foreach (string ipString in excludedIPs)
                {
                    IPAddress ip;
                    if (IPAddress.TryParse(ipString, out ip))
                    {
                        byte[] ipbytes = ip.GetAddressBytes();
                        Array.Copy(ipbytes, 0, result, offset, 4);
                        offset += 4;
                        iSize += 4;		// size += 4
                        excludedCount++;
                    }
                }
            }

            result[sizeKey] = (byte)excludedCount;     // sizeKey

            // assign whole command size
            result[offsetSize] = (byte)(iSize / 256);	// size high
            result[offsetSize + 1] = (byte)(iSize % 256);  // size low

            return result;
        }

        /// <summary>
        /// Resolves the host's own name and returns the first IPv4 entry in the order DNS lists
        /// them; if there is none, it throws.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            IPHostEntry host;
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("Local IP Address Not Found!");
        }
     }
}
