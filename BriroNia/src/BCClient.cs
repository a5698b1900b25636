using System.Net;
using System.Net.Sockets;

namespace BriroNia
{
    /// <summary>
    /// Sends a console command to a device from a UDP socket of its own.
    /// </summary>
    public class BCClient
    {
        public void SendCommand(string ip, string cmd)
        {
            using (UdpClient client = new UdpClient())
            {
                AV950.SendConsoleCommand(client, IPAddress.Parse(ip), cmd, false);
            }
        }
    }
}
