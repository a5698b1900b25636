/*
 * Hands text requests from any thread to IPCClient.Go through one shared queue. A QueMsg carries
 * its encoded bytes and its own reply queue: Send enqueues it, IPCClient.Go sends it and posts the
 * reply back, and Receive polls for that reply.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;

namespace BriroNia
{
    public class QueMsg
    {
        public byte[] Msg;
        public Queue<QueMsg> RetQue;
        
        public QueMsg(string msg)
        {
            RetQue = new Queue<QueMsg>();
            Msg = Encoding.Default.GetBytes(msg);
        }

        public void Send()
        {
            QueAgent.SendQueMsg(this);
        }

        public string Receive()
        {
            int i = 0;

            // Checks once a second and returns null after the fourth sleep, about four seconds. A
            // reply that arrives during that last second is left in the queue.
            while (RetQue.Count <= 0)
            {                
                System.Threading.Thread.Sleep(1000);
                if (++i > 3) return null;
            }

            QueMsg retmsg;
            lock (RetQue) retmsg = RetQue.Dequeue();

            if (retmsg == null) return string.Empty;

            return Encoding.Default.GetString(retmsg.Msg);
        }
    }

    public class QueAgent
    {
        /// <summary>
        /// Shared between the sender thread and IPCClient.Go; every use locks it.
        /// </summary>
        static Queue<QueMsg> _Que = new Queue<QueMsg>();

        public static void SendQueMsg(QueMsg qmsg)
        {
            lock (_Que)
            {
                // At four or more pending messages, the whole backlog is dropped before the new
                // one is added. Whoever waits on a dropped message gets null from Receive.
                if (_Que.Count > 3)
                {
                    Logger.ToLog("Que count > 3");
                    _Que.Clear();
                }
                _Que.Enqueue(qmsg);
            }
        }

        public static QueMsg FetchQueMsg()
        {
            lock (_Que)
            {
                if (_Que.Count > 0)
                {
                    return _Que.Dequeue();
                }
                return null;
            }
        }

    }
}
