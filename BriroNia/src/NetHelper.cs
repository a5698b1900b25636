/*
 * Reads one length-prefixed message from a socket: two bytes of big-endian length, then exactly
 * that many payload bytes, fetched one byte at a time with blocking Receive calls. IPCServer and
 * IPCClient both read through it, so every frame they write carries the same two-byte prefix.
 */
using System;
using System.Net.Sockets;

namespace BriroNia
{
    /// <summary>
    /// 输出基础：{2bytes mesg_len}+mesg 通过此类实现
    /// </summary>
    public class NetHelper
    {
        public NetHelper()
        {
        }

        public int ReceiveData(Socket s, ref byte[] bs, int startIndex){
            bs = new byte[2];
            int ret = receiveData(s, 2, ref bs, 0);
            if ( ret <= 0 ){
                Logger.ToLog("1. ret=" + ret);
                return -1;
            }
            
            // The high byte comes first: 0x01 0x2C gives 256 + 44 = 300 bytes to read.
            int data_len = 0x100 * bs[0] + bs[1];
            // A zero length is reported as failure, so an empty message cannot be carried, and
            // receiving one ends the server's read loop for that client.
            if ( data_len <= 0 ){
                Logger.ToLog("2. data_len=" + data_len);
                return -1;
            }
            
            // bs is replaced with a buffer of exactly the payload size, so the caller's earlier
            // array is not reused and the return value equals bs.Length.
            bs = new byte[data_len];
            ret = receiveData(s, data_len, ref bs, 0);
            if ( ret <= 0 ){
                Logger.ToLog("3. ret=" + ret);
                return -1;
            }

            return data_len;
        }
      
       
        /// <returns>data received, or -1 on failure</returns>
        private int receiveData(Socket s, int len, ref byte[] buf, int startIndex){
            byte[] one_byte = new byte[1];
            int data_len = 0;
            int data_pos = startIndex;
            bool received_finished = false;
            while (true)
            {
                bool received_in_this_loop = false;
                try
                {
                    int rec = s.Receive(one_byte, 1, SocketFlags.None);
                    if ( rec != 1 ) return -1;
                    received_in_this_loop = true;
                    data_len++;
                    buf[data_pos++] = one_byte[0];
                    if (data_len == len){
                        received_finished = true;
                        break;
                    }
                    if (!received_in_this_loop)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    Logger.ToLog(e.ToString());
                    return -1;
                }
            }

            return received_finished ? data_len : 0;
        }
    }
}
