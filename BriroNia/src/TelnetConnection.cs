/*
 * Opens a plain TCP link to a telnet host and exchanges text with it, answering option negotiation
 * along the way. The constructor connects at once and keeps no record of failure, so IsConnected
 * is the way to check. Login calls Read repeatedly, waiting for prompts ending in ':' for user
 * name and password and one ending in '#' for the shell. Read drains incoming bytes through
 * ParseTelnet, which strips protocol commands and answers them, and Write sends text as Latin-1
 * bytes with 0xFF doubled.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace BriroNia
{
    public class TelnetConnection
    {
        private System.Net.Sockets.TcpClient tcpSocket;
        private int TimeOutMs = 100;

        /// <summary>
        /// An empty address leaves the socket null, after which every method returns early; connect
        /// errors are swallowed.
        /// </summary>
        public TelnetConnection(string remote_ip, int remote_port)
        {
            if (remote_ip.Equals(string.Empty)) return;
            System.Net.IPEndPoint hep = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(remote_ip), remote_port);
            tcpSocket = new System.Net.Sockets.TcpClient();
            try
            {
                tcpSocket.Connect(hep);
            }
            catch (Exception) {  }
        }

        public void Close()
        {
            if (tcpSocket != null) tcpSocket.Close();
        }

        /// <summary>
        /// Uses LoginTimeOutMs as the pause inside each Read. Returns empty when there is no
        /// socket, when the first read yields nothing, or when the password or shell prompt is
        /// missing after five further reads; a missing user-name prompt after five further reads
        /// throws instead. On success it returns the text ending in the '#' prompt.
        /// </summary>
        public string Login(string Username, string Password, int LoginTimeOutMs)
        {
            if (tcpSocket == null) return string.Empty;
            int oldTimeOutMs = TimeOutMs;

            TimeOutMs = LoginTimeOutMs;
            string s = Read();
            if (s == null || s.Equals(string.Empty)) return string.Empty;
            int loop = 0;
            while (!(s ?? string.Empty).TrimEnd().EndsWith(":"))
            {
                if (++loop > 5)
                {
                    throw new Exception("Failed to connect : no login prompt");
                }
                s = Read();
            }

            WriteLine(Username);

            // An empty password skips waiting for a second prompt.
            if (!Password.Equals(string.Empty))
            {
                loop = 0;
                s = Read();
                while (!(s ?? string.Empty).TrimEnd().EndsWith(":"))
                {
                    if (++loop > 5)
                    {
                        return string.Empty;
                    }
                    s = Read();
                }
                WriteLine(Password);
            }

            loop = 0;
            s = Read();
            while (!(s ?? string.Empty).TrimEnd().EndsWith("#"))
            {
                if (++loop > 5)
                {
                    return string.Empty;
                }
                s = Read();
            }

            TimeOutMs = oldTimeOutMs;
            return s;
        }

        public void WriteLine(string cmd)
        {
            Write(cmd + "\n");
        }

        public void Write(string cmd)
        {
            if (tcpSocket == null || !tcpSocket.Connected) return;
            // Code page 28591 maps each char 0 to 255 to one byte; 0xFF is doubled because telnet
            // reads a single one as the start of a command.
            byte[] buf = System.Text.Encoding.GetEncoding(28591).GetBytes(cmd.Replace("\xFF", "\xFF\xFF"));
            tcpSocket.GetStream().Write(buf, 0, buf.Length);
        }
        /// <summary>
        /// Each pass drains what has arrived, sleeps TimeOutMs and repeats if more data came
        /// meanwhile, so a Read lasts at least TimeOutMs and ends only after a quiet gap. Returns
        /// null when disconnected and empty when there is no socket.
        /// </summary>
        public string Read()
        {
            if (tcpSocket == null) return string.Empty;
            if (!tcpSocket.Connected)
                return null;

            StringBuilder sb = new StringBuilder();
            do
            {
                ParseTelnet(sb);
                System.Threading.Thread.Sleep(TimeOutMs);
            } while (tcpSocket.Available > 0);
            return sb.ToString();
        }

        public bool IsConnected
        {
            get
            {
                return tcpSocket != null && tcpSocket.Connected;
            }
        }

        /// <summary>
        /// Reads one byte at a time while data is available. IAC (0xFF) followed by another 0xFF
        /// yields a literal 0xFF char; IAC with WILL, WONT, DO or DONT reads the option byte and
        /// answers it; any other byte after IAC is dropped.
        /// </summary>
        private void ParseTelnet(StringBuilder sb)
        {
            while (tcpSocket.Available > 0)
            {
                int input = tcpSocket.GetStream().ReadByte();
                switch (input)
                {
                    case -1:
                        break;
                    case 0xFF:
                        {
                            int inputverb = tcpSocket.GetStream().ReadByte();
                            if (inputverb == -1) break;
                            switch (inputverb)
                            {
                                case 0xFF:
                                    {
                                        sb.Append((char)inputverb);
                                        break;
                                    }
                                case 0xFB:
                                case 0xFC:
                                case 0xFD:
                                case 0xFE:
                                    {
                                        int inputoption = tcpSocket.GetStream().ReadByte();
                                        if (inputoption == -1) break;
                                        tcpSocket.GetStream().WriteByte(0xFF);
                                        // For option 3 (suppress go-ahead) DO is answered WILL and
                                        // the other verbs DO; for any other option DO gets WONT
                                        // and the rest DONT, so only that option is accepted.
                                        if (inputoption == 0x03)
                                            tcpSocket.GetStream().WriteByte(
                                            inputverb == 0xFD ?
                                             (byte)0xFB : (byte)0xFD);
                                        else
                                            tcpSocket.GetStream().WriteByte(
                                            inputverb == 0xFD ?
                                            (byte)0xFC : (byte)0xFE);
                                        tcpSocket.GetStream().WriteByte((byte)inputoption);
                                        break;
                                    }
                            }
                            break;
                        }
                    default:
                        {
                            // Plain bytes become chars 0 to 255, matching the Latin-1 encoding
                            // used by Write.
                            sb.Append((char)input);
                            break;
                        }
                }
            }
        }

    }

}
