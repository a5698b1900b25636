/*
 * Holds one IPv4 address and one MAC address in several forms at once: text, raw bytes, System.Net
 * types and the PcapDotNet types used to build packets. The two-string constructor fills every
 * form from text and falls back to zero values with empty strings if either part fails.
 * PCapManager also writes the public fields directly.
 */
using System;
using System.Net;
using PcapDotNet.Packets.Ethernet;
using PcapDotNet.Packets.IpV4;
using System.Net.NetworkInformation;

namespace BriroNia
{
    public class NetInfo
    {
        public string s_ip;
        public string s_mac;
        public byte[] bs_ip;
        public byte[] bs_mac;
        public MacAddress ma_mac;
        public IPAddress ipa_ip;
        public IpV4Address ipv4_ip;

        public string ip
        {
            get { return s_ip; }
        }
        public string mac
        {
            get { return s_mac; }
        }
        public string name { get; set; }
        

        /// <summary>
        /// Produces the all-zero form: empty strings, a four-byte and a six-byte zero array, and
        /// zero-valued address objects.
        /// </summary>
        public NetInfo(int i)
        {
            init();
        }

    
        public NetInfo(string ip, string mac){
            s_ip = ip;
            s_mac = mac;
            bool success = true;
            if (IPAddress.TryParse(ip, out ipa_ip))
            {
                bs_ip = ipa_ip.GetAddressBytes();
                ipv4_ip = new IpV4Address(ip);
            }
            else success = false;
            string mac_s = mac;
            // PhysicalAddress.Parse takes dash-separated text, so colons are converted; bad input
            // throws, and counts as a failed parse.
            if (mac != null && mac.IndexOf(":")>0)
            {
                mac_s = mac.Replace(":", "-");
            }
            PhysicalAddress ma = PhysicalAddress.None;
            try { ma = PhysicalAddress.Parse(mac_s); } catch (FormatException) { }
            if (ma.Equals(PhysicalAddress.None))
            {
                success = false;
            }
            if (success)
            {
                // Dash or colon input is kept as written but with colons, so 00-20-fe-01-02-03
                // becomes 00:20:fe:01:02:03 with its case unchanged. Undelimited input such as
                // 0020FE010203 is rebuilt from its bytes as 00:20:FE:01:02:03.
                if (mac_s.IndexOf("-")>0){
                    mac = mac_s.Replace("-", ":");
                } else{
                    mac = BitConverter.ToString(ma.GetAddressBytes()).Replace("-", ":");
                }
                s_mac = mac;
                ma_mac = new MacAddress(mac);
                bs_mac = ma.GetAddressBytes();
            } else
            {
                // A bad IP or a bad MAC discards both, so s_ip and s_mac become empty even when
                // only one of them was wrong.
                init();
            }
        }

        void init()
        {
            s_ip = string.Empty;
            s_mac = string.Empty;
            bs_ip = new byte[4];
            bs_mac = new byte[6];
            ipa_ip = new IPAddress(0);
            ma_mac = new MacAddress(0);
            ipv4_ip = new IpV4Address(0);
        }
    }
}
