/*
 * Sends a text command to a device address by one of several routes: AV950's shell or command
 * helpers, a BCClient, or a TelnetConnection with retries. An instance holds target_ip and cmd so
 * that Start and StartEx can run a send on a background thread, which does not keep the process
 * alive.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Text;

namespace BriroNia
{
    public class CmdAgent
    {
        public string target_ip;
        public string cmd;

        public CmdAgent()
        {
        }

        public CmdAgent(string ip, string cmd)
        {
            target_ip = ip;
            this.cmd = cmd;
        }

        /// <summary>
        /// IPAddress.Parse throws FormatException on bad text. The command is encoded with the
        /// system default code page and passed as raw address bytes together with its byte length.
        /// </summary>
        public static void Execute(string target_ip, string cmd)
        {
            var _ip = IPAddress.Parse(target_ip);
            var _cmd = Encoding.Default.GetBytes(cmd);
            AV950.ExecuteShellCommand(_ip.GetAddressBytes(), _cmd, _cmd.Length, 4);
        }

        public void BCClientExecute()
        {
            new BCClient().SendCommand(target_ip, cmd);
        }

        public void Execute()
        {
            AV950.ExecuteCmd(target_ip, cmd, true);
        }

        public void Executex()
        {
            int i = 0;
            // The pre-increment allows three attempts (i = 1, 2, 3), each failed one followed by a
            // one-second pause. After the third failure the method returns without reporting.
            while (++i < 4)
            {
                TelnetConnection conn = new TelnetConnection(target_ip, 25);
                if (conn == null)
                {
                    Logger.ToLog(String.Format("{0} conn == null", target_ip));
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }

                // The per-address mutex from AV950 keeps this write from overlapping others that
                // use the same mutex. It is released on both the failure path and the success path
                // before the connection closes.
                System.Threading.Mutex mutex = AV950.GetMutexByIP(target_ip);
                try
                {
                    if (mutex != null)
                    {
                        mutex.WaitOne();
                    }
                    conn.WriteLine(cmd);
                }
                catch (Exception e)
                {
                    Logger.ToLog(String.Format("execute failed: {0}: {1}",target_ip,cmd));
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                    }
                    conn.Close();
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                if (mutex != null) mutex.ReleaseMutex();
                conn.Close();
                return;
            }
        }

        /// <summary>
        /// Thread(Execute) binds to the parameterless instance overload, since only that overload
        /// matches ThreadStart.
        /// </summary>
        public void Start()
        {
            System.Threading.Thread th = new System.Threading.Thread(Execute);
            th.IsBackground = true;
            th.Start();
        }
        public void StartEx()
        {
            System.Threading.Thread th = new System.Threading.Thread(BCClientExecute);
            th.IsBackground = true;
            th.Start();
        }
    }
}
