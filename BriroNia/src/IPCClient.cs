/*
 * The client side of a loopback channel. It connects to IPCServer's port, and Go then drains
 * QueAgent's shared queue. Each message goes out with a two-byte length prefix, and its reply is
 * posted to that message's own RetQue, where QueMsg.Receive waits for it. Only one request is
 * outstanding at a time.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BriroNia
{
    /// <summary>
    /// IPCClient is single threaded
    /// </summary>
    public class IPCClient : TcpClient
    {
        public IPCClient()
        {

        }

        /// <summary>
        /// Retries every five seconds indefinitely by default. With trying set to false it gives up
        /// after the first failure, still after the five-second pause.
        /// </summary>
        public bool tryConnect(bool trying=true){
            while (true){
                try
                {
                    Connect("127.0.0.1", IPCServer.IPCPORT);
                }
                catch (Exception e)
                {
                    Logger.ToLog(e.ToString());
                    Thread.Sleep(5000);
                    if (!trying)
                        return false;
                    continue;
                }
                break;
            }
            return true;
        }
        public void Go()
        {
            NetHelper agent = new NetHelper();
            while (true)
            {
                QueMsg msg = QueAgent.FetchQueMsg();
                if (msg == null)
                {
                    Thread.Sleep(100);
                    continue;
                }


                // The length prefix is big-endian, so a 300-byte message starts 0x01 0x2C. The
                // prefix can carry at most 65535.
                byte[] bs = new byte[msg.Msg.Length + 2];
                bs[0] = (byte)(msg.Msg.Length / 256);
                bs[1] = (byte)(msg.Msg.Length % 256);
                
                Array.Copy(msg.Msg, 0, bs, 2, msg.Msg.Length);
                
                try
                {
                    Client.Send(bs);
                    byte[] rets = null;
                    // Blocks until one framed reply arrives. A failed or empty read enqueues
                    // nothing, so the sender's Receive times out. A socket exception ends Go.
                    int ret = agent.ReceiveData(Client, ref rets, 0);
                    if (ret > 0)
                    {
                        string retmsg = Encoding.Default.GetString(rets, 0, ret);
                        QueMsg retq = new QueMsg(retmsg);
                        lock (msg.RetQue) msg.RetQue.Enqueue(retq);
                    }

                } catch(Exception e){
                    Logger.ToLog(e.ToString());
                    break;
                }
            }
        }
    }
}
