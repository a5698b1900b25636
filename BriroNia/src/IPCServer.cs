/*
 * A loopback TCP listener that serves one client at a time. It reads length-prefixed messages with
 * NetHelper and answers each with the same text prefixed by "echo:". Each reply is built and sent
 * on a thread-pool task, using the same two-byte big-endian framing as IPCClient.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BriroNia
{
    public class IPCServer : TcpListener
    {
        public IPCServer() : base(IPAddress.Loopback, IPCPORT)
        {

        }

        /// <summary>
        /// Static and public so that IPCClient connects to the same port. To change the listening
        /// port, set it before an IPCServer is constructed.
        /// </summary>
        public static ushort IPCPORT = 51127;
        public void Go()
        {
            Start();
            byte[] bs = null;
            NetHelper agent = new NetHelper();

            while (true)
            {
                try
                {
                    TcpClient client = AcceptTcpClient();
                    Console.WriteLine("accepted");
                    // Reads until NetHelper reports -1 (closed connection, error or zero length),
                    // then closes this client and goes back to accept the next one.
                    while (true)
                    {
                        int ret = agent.ReceiveData(client.Client, ref bs, 0);
                        if (ret <= 0)
                        {
                            client.Close();
                            break;
                        }
                        string msg = Encoding.Default.GetString(bs, 0, ret);
                        Task.Factory.StartNew(() => { ProcessMsg(client.Client, msg); });
                    }
                }
                catch (Exception e)
                {
                    Logger.ToLog(e.ToString());
                }                
            }
        }
        
        /// <summary>
        /// For the message "ping", the reply frame is 0x00 0x09 followed by the nine bytes of
        /// "echo:ping".
        /// </summary>
        void ProcessMsg(Socket s, string msg){
        	// msg append echo:
            Logger.ToLog(msg);
            string retmsg = "echo:" + msg;
            byte[] rbs = Encoding.Default.GetBytes(retmsg);
            byte[] frame = new byte[rbs.Length + 2];
            frame[0] = (byte)(rbs.Length / 256);
            frame[1] = (byte)(rbs.Length % 256);
            Array.Copy(rbs, 0, frame, 2, rbs.Length);
            try{
	            s.Send(frame, SocketFlags.None);
            } catch(Exception e){
            	Logger.ToLog(e.ToString());
            }
        }
    }
}
