using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BriroNia
{
    /// <summary>
    /// Known devices and the console commands sent to them on the command port.
    /// </summary>
    public static class AV950
    {
        public static SortedList<string, AVInfo> slTxList = new SortedList<string, AVInfo>();

        static Dictionary<string, Mutex> dictMutex = new Dictionary<string, Mutex>();

        /// <summary>
        /// One mutex per device IP, made on first use.
        /// </summary>
        public static Mutex GetMutexByIP(string ip)
        {
            lock (dictMutex)
            {
                if (!dictMutex.ContainsKey(ip))
                {
                    dictMutex.Add(ip, new Mutex());
                }
                return dictMutex[ip];
            }
        }

        /// <summary>
        /// Sends the console-command message to the device's command port; replies come back to that port.
        /// </summary>
        public static void SendConsoleCommand(UdpClient client, IPAddress ip, string cmd, bool waitForResponse)
        {
            byte[] msg = NetUtil.FormatConsoleCommandMessage(NetUtil.CMD_PORT, cmd, waitForResponse);
            client.Send(msg, msg.Length, new IPEndPoint(ip, NetUtil.CMD_PORT));
        }

        public static void ExecuteCmd(string ip, string cmd, bool waitForResponse)
        {
            Mutex mutex = GetMutexByIP(ip);
            mutex.WaitOne();
            try
            {
                SendConsoleCommand(NetUtil.UdpQuery, IPAddress.Parse(ip), cmd, waitForResponse);
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends the first length bytes of cmd, trying up to attempts times while the send fails.
        /// </summary>
        public static void ExecuteShellCommand(byte[] ip, byte[] cmd, int length, int attempts)
        {
            for (int i = 0; i < attempts; i++)
            {
                try
                {
                    SendConsoleCommand(NetUtil.UdpQuery, new IPAddress(ip), Encoding.Default.GetString(cmd, 0, length), false);
                    return;
                }
                catch (Exception e)
                {
                    Logger.ToLog(String.Format("ExecuteShellCommand failed: {0}", e.Message));
                }
            }
        }
    }
}
