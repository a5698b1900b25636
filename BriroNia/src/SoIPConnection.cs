/*
 * Keeps one TCP link to a device and drives it from a background thread started by Start. The
 * thread connects, then loops: it polls for replies, sends queued messages and ages the ON/OFF
 * state until an error or termination ends it. Callers queue messages through SendMessage, tagged
 * with a command name. The thread sends them at least 2 seconds apart and records the last status
 * command sent, so each reply goes to the ON/OFF filter matcher or the input-source regex. Any
 * run-once command waiting in RunOnceCommandDict gets received bytes first, and ON/OFF filters
 * come from the instance or, failing that, from a table shared by all connections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BriroNia
{
    /// <summary>
    /// TcpClient subclass that owns one link to a device on TCP port 6752. A background thread
    /// sends queued messages at least 2 seconds apart and reads the replies according to the last
    /// status command that was sent.
    /// </summary>
    public class SoIPConnection : TcpClient
    {
        /// <summary>
        /// Requests and replies for the connection whose target equals this value are written to
        /// the log.
        /// </summary>
        public static string DEBUG_TARGET_IP = "10.0.46.181";

        private string local_ip;
        private string target_ip;

        private System.Collections.Generic.Queue<MsgStruct> qMsg; // communication queue
        /// <summary>
        /// Both windows are filled with spaces at construction and keep their content between
        /// reads, so a filter split across two receives still matches in VerifyMonitorStat.
        /// </summary>
        private byte[] _msgbuf_on; // receive data buffer

        /// <summary>
        /// Capacity of both windows; a filter longer than 64 bytes does not fit, so filters must
        /// stay within this size.
        /// </summary>
        const int MSG_BUF_SIZE = 64;
        private byte[] _msgbuf_off; // receive data buffer

        /// <summary>
        /// Time of the last ON or OFF match; TProc turns ON back into OFF once this is more than 30
        /// seconds old.
        /// </summary>
        private DateTime verify_datetime; // monitor ON/OFF verification datetime

        public string Target_IP
        {
            get { return target_ip; }
            set { target_ip = value; }
        }

        public enum MonitorOnOff { ON, OFF };
        private MonitorOnOff _onoff;
        /// <summary>
        /// Static, so filters placed here are shared by every connection and used when an instance
        /// has no MonitorOnFilter of its own.
        /// </summary>
        private static Hashtable MonitorOnOffFilterTable = new Hashtable();
        private Hashtable MonitorOnOffFilter;
        public MonitorOnOff IsMonitorOnOff
        {
            get { return _onoff; }
        }

        public string InputSource { get; set; }

        public string INPRegex { get; set; }

        private bool _connection_alive;
        public bool ConnectionAlive
        {
            get { return _connection_alive; }
        }

        private bool _to_terminate;

        public bool ToTerminate
        {
            get { return _to_terminate; }
            set { _to_terminate = true; }
        }

        private byte[] bsMonitorStat;
        /// <summary>
        /// When MonitorOnFilter is set it takes precedence over the shared table, while a null or
        /// empty MonitorOffFilter still falls back to the table's OFF entry.
        /// </summary>
        private byte[] bsMonitorOnFilter;
        private byte[] bsMonitorOffFilter;
        public byte[] MonitorStatCommand
        {
            get { return bsMonitorStat; }
            set { bsMonitorStat = value; }
        }
        public byte[] MonitorOnFilter
        {
            get { return bsMonitorOnFilter; }
            set { bsMonitorOnFilter = value; }
        }
        public byte[] MonitorOffFilter
        {
            get { return bsMonitorOffFilter; }
            set { bsMonitorOffFilter = value; }
        }

        /// <summary>
        /// The first entry with State 1 receives incoming bytes in TProc, and it is moved to State
        /// 2 when a poll sees no data and more than 2 seconds have passed since ReqTime.
        /// </summary>
        public Dictionary<string, CommandInfo> RunOnceCommandDict;
        public class CommandInfo {
            public byte[] Request { get; set; }
            public List<byte> Response { get; set; }
            public DateTime ReqTime { get; set; }
            public DateTime RespTime { get; set; }
            public int State { get; set; }
            public string RegEx { get; set; }
            public int RecvFlag { get; set; }
        }

        #region CONSTRUCTOR / DESTRUCTOR

        /// <summary>
        /// Only stores settings and prepares buffers; nothing connects until Start is called.
        /// </summary>
        public SoIPConnection(string local_ip, string target_ip)
        {
            this.local_ip = local_ip;
            this.target_ip = target_ip;

            _msgbuf_on = new byte[MSG_BUF_SIZE];
            _msgbuf_off = new byte[MSG_BUF_SIZE];

            for (int i = 0; i < MSG_BUF_SIZE; i++)
            {
                _msgbuf_on[i] = _msgbuf_off[i] = 0x20;
            }

            _onoff = MonitorOnOff.OFF;
            _connection_alive = false;

            verify_datetime = DateTime.Now;

            qMsg = new System.Collections.Generic.Queue<MsgStruct>();
            _to_terminate = false;

            MonitorOnOffFilter = new Hashtable();

            RunOnceCommandDict = new Dictionary<string, CommandInfo>();
        }

        #endregion

        /// <summary>
        /// Encodes the text with the system default code page and adds or replaces the shared
        /// filter for that state.
        /// </summary>
        public static void AddMonitorOnOffFilter(MonitorOnOff onoff, string filter_string)
        {
            byte[] bs_filter = Encoding.Default.GetBytes(filter_string);
            if (MonitorOnOffFilterTable.Contains(onoff))
            {
                MonitorOnOffFilterTable[onoff] = bs_filter;
            }
            else
            {
                MonitorOnOffFilterTable.Add(onoff, bs_filter);
            }
        }

        /// <summary>
        /// Writes into the same static table as AddMonitorOnOffFilter, so the change reaches every
        /// connection.
        /// </summary>
        public void SetMonitorOnOffFilter(MonitorOnOff onoff, byte[] bs_filter)
        {
            if (MonitorOnOffFilterTable.Contains(onoff))
            {
                MonitorOnOffFilterTable[onoff] = bs_filter;
            }
            else
            {
                MonitorOnOffFilterTable.Add(onoff, bs_filter);
            }
        }

        #region TCP SOCKET
        #region START AND CONNECTION
        /// <summary>
        /// Does nothing once the terminate flag is set, so a connection that has closed cannot be
        /// restarted through this object.
        /// </summary>
        public void Start()
        {
            if (!_to_terminate)
            {
                System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(TProc));
                thread.IsBackground = true;
                thread.Start();
            }
        }
        private bool DoConnect()
        {
            if (Client == null)
            {
                Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
            try
            {
                // Port 0 lets the system pick the local port while fixing the local address the
                // traffic leaves from.
                Client.Bind(new IPEndPoint(IPAddress.Parse(local_ip), 0));
                Client.ReceiveTimeout = 3000;
                Client.SendTimeout = 3000;
                IPEndPoint targetEP = new IPEndPoint(IPAddress.Parse(target_ip), 6752);
                // Retries run back to back: attempts happen at loop values 0 to 3, so the fourth
                // failure makes loop 4 and the next pass gives up.
                int loop = 0;
                while (!_to_terminate)
                {
                    try
                    {
                        if (loop > 3)
                        {
                            ToLog("Stop trying " + target_ip);
                            return false;
                        }
                        Connect(targetEP);
                        break;
                    }
                    catch (Exception)
                    {
                        loop++;
                    }
                }
            }
            catch (Exception e)
            {
                // Parse or bind failures also report failure, so TProc exits without marking the
                // link alive.
                ToLog(e.ToString());
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// TCP 통신 스레드
        /// </summary>
        private void TProc()
        {
            // With no connection the thread ends at once and ConnectionAlive stays false.
            if (!DoConnect()) return;
            _connection_alive = true;
            Byte[] buf = new byte[256];

            // Starting one minute in the past lets the first queued message go out without the
            // 2-second wait.
            DateTime last = DateTime.Now.AddMinutes(-1);
            string last_command = string.Empty;

            while (!_to_terminate)
            {
                try
                {
                    // Waits up to one second, since the argument is in microseconds, so an idle
                    // loop pass takes about a second.
                    if (Client.Poll(1000000, SelectMode.SelectRead))
                    {
                        int len = Client.Receive(buf);
                        // Readable with no bytes: the device closed the link.
                        if (len == 0) throw new SocketException((int)SocketError.ConnectionReset);
                        string str = Encoding.Default.GetString(buf);
                        if (target_ip == DEBUG_TARGET_IP) Logger.ToLog(String.Format("response: ip={0} resp={1}({2})", target_ip, str, BitConverter.ToString(buf, 0, len)));

                        //먼저 Run Once싱 커맨드들을 체크
                        if (RunOnceCommandDict.Count > 0)
                        {
                            // Only the first command in State 1 collects the data.
                            var key = RunOnceCommandDict.Keys.Where(cmdKey => RunOnceCommandDict[cmdKey].State == 1).FirstOrDefault();
                            if (key != null)
                            {
                                var command = RunOnceCommandDict[key];
                                // RespTime still at its default marks the first chunk, so the list
                                // starts fresh; later chunks append to it.
                                if (command.RespTime == DateTime.MinValue)
                                {   //first byte
                                    command.Response = new List<byte>();
                                }
                                command.Response.AddRange(buf.Take(len));

                                command.RespTime = DateTime.Now;
                                RunOnceCommandDict[key] = command;
                                // Skips status parsing and sending for this pass, so a queued
                                // message waits for the next one.
                                continue;
                            }
                        }

                        // LastSentCmd is set when a message is sent, so a reply is parsed by the
                        // status command that asked for it.
                        if (LastSentCmd == "monitor_stat")
                        {
                            // With an instance ON filter, a null OFF filter is filled from the
                            // shared table inside VerifyMonitorStat; without one, matching runs
                            // only when the shared table has both states.
                            if (bsMonitorOnFilter != null)
                            {
                                VerifyMonitorStat(buf, len, bsMonitorOnFilter, bsMonitorOffFilter);
                            }
                            else
                            {
                                if (MonitorOnOffFilterTable.Contains(MonitorOnOff.ON) && MonitorOnOffFilterTable.Contains(MonitorOnOff.OFF))
                                {
                                    VerifyMonitorStat(buf, len);
                                }
                            }
                        }
                        else if (LastSentCmd == "monitor_get_inp")
                        {
                            SetMonitorINP(buf, len);
                        }
                    }
                    else
                    {
                        // With no data in this poll, a waiting run-once command whose request is
                        // over 2 seconds old is marked State 2.
                        if (RunOnceCommandDict.Count > 0)
                        {
                            var key = RunOnceCommandDict.Keys.Where(cmdKey => RunOnceCommandDict[cmdKey].State == 1).FirstOrDefault();
                            if (key != null)
                            {
                                var command = RunOnceCommandDict[key];
                                if (DateTime.Now.Subtract(command.ReqTime).TotalSeconds > 2)
                                {
                                    //waitfor timeout'ed
                                    command.State = 2;
                                    RunOnceCommandDict[key] = command;
                                }
                            }
                        }
                    }

                    if (qMsg.Count > 0)
                    {
                        MsgStruct _msg;
                        lock (qMsg) _msg = qMsg.Dequeue();

                        // Whole seconds since the last send, truncated: after 1.7 s this is 1 and
                        // the thread sleeps 1000 ms more, after 0.4 s it is 0 and it sleeps 2000
                        // ms, so consecutive sends are at least 2 seconds apart.
                        int pass_seconds = (int)DateTime.Now.Subtract(last).TotalSeconds;
                        if (pass_seconds < 2)
                        {
                            Thread.Sleep(1000 * (2 - pass_seconds));
                        }
                        last_command = _msg.cmd;
                        // Only the two status commands change LastSentCmd, so replies to other
                        // commands are still parsed against the previous status command.
                        if (last_command == "monitor_get_inp" || last_command == "monitor_stat") LastSentCmd = last_command;

                        if (target_ip == DEBUG_TARGET_IP) Logger.ToLog(String.Format("request: ip={0} cmd={1}({2})", target_ip, last_command, BitConverter.ToString(_msg.bs_msg)));

                        Client.Send(_msg.bs_msg);
                        last = DateTime.Now;
                    }

                    // If no match has confirmed ON for over 30 seconds, the state falls back to
                    // OFF; an OFF state is left as is here.
                    var timespan = DateTime.Now.Subtract(verify_datetime);
                    if (timespan.TotalSeconds > 30 && _onoff == MonitorOnOff.ON)
                    {
                        _onoff = MonitorOnOff.OFF;  //강제로 OFF로 스위칭해준다.
                    }
                }
                catch (Exception e)
                {
                    // Any error, including the closed link detected above, tears down the socket
                    // and sets the terminate flag, so the thread stops and does not reconnect.
                    _connection_alive = false;
                    if (Connected) GetStream().Close();
                    Close();
                    ToLog(target_ip + ":" + e.ToString());
                    _to_terminate = true;
                    break;
                }
            }
            // Once the loop ends the state reads OFF whatever the last reply said.
            _onoff = MonitorOnOff.OFF;
            verify_datetime = DateTime.Now;
        }

        /// <summary>
        /// The first regex match becomes InputSource and no match keeps the old value; INPRegex
        /// must be set before such a reply arrives, since a null pattern makes the Regex
        /// constructor throw and TProc then closes the link.
        /// </summary>
        private void SetMonitorINP(byte[] bs_msg, int len)
        {
            string resp = Encoding.Default.GetString(bs_msg, 0, len);
            Regex reg = new Regex(INPRegex);
            MatchCollection mc = reg.Matches(resp);
            if (mc.Count > 0)
            {
                InputSource = mc[0].Value;
                if (Target_IP == DEBUG_TARGET_IP) Logger.ToLog(target_ip + ": receiving input source=" + InputSource);
            }


        }

        /// <summary>
        /// Missing filters are taken from the shared table, and with no table entry the reply is
        /// ignored. Each byte is shifted into both windows and compared, ON first: with an ON
        /// filter of "ON", the window start holds 'O','N' after those bytes arrive and matches. The
        /// last match in the reply sets the state, and each match refreshes verify_datetime.
        /// </summary>
        private void VerifyMonitorStat(byte[] bs_msg, int len, byte[] bs_monitor_on = null, byte[] bs_monitor_off = null)
        {
            if (bs_monitor_on == null || bs_monitor_on.Length == 0) // 별도의 필터값이 없는 경우 공통으로 사용하는 필터값을 가져옴
            {
                if (MonitorOnOffFilterTable.ContainsKey(MonitorOnOff.ON))
                    bs_monitor_on = (byte[])MonitorOnOffFilterTable[MonitorOnOff.ON];
                else return;
            }
            if (bs_monitor_off == null || bs_monitor_off.Length == 0)
            {
                if (MonitorOnOffFilterTable.ContainsKey(MonitorOnOff.OFF))
                    bs_monitor_off = (byte[])MonitorOnOffFilterTable[MonitorOnOff.OFF];
                else return;
            }

            // Each window shifts only its first filter-length bytes left by one and puts the new
            // byte at the end of that span, so the span holds the most recent bytes.
            for (int i = 0; i < len; i++)
            {
                for (int j = 0; j < bs_monitor_on.Length - 1; j++)
                {
                    _msgbuf_on[j] = _msgbuf_on[j + 1];
                }
                _msgbuf_on[bs_monitor_on.Length - 1] = bs_msg[i];

                for (int j = 0; j < bs_monitor_off.Length - 1; j++)
                {
                    _msgbuf_off[j] = _msgbuf_off[j + 1];
                }
                _msgbuf_off[bs_monitor_off.Length - 1] = bs_msg[i];

                if (CompareBytes(_msgbuf_on, bs_monitor_on, bs_monitor_on.Length))
                {
                    _onoff = MonitorOnOff.ON;
                    verify_datetime = DateTime.Now;
                }
                else if (CompareBytes(_msgbuf_off, bs_monitor_off, bs_monitor_off.Length))
                {
                    _onoff = MonitorOnOff.OFF;
                    verify_datetime = DateTime.Now;
                }
            }
        }
        /// <summary>
        /// Compares only the first len bytes; callers pass the filter length, which may be shorter
        /// than the window.
        /// </summary>
        private bool CompareBytes(byte[] bs1, byte[] bs2, int len)
        {
            for (int i = 0; i < len; i++)
            {
                if (bs1[i] != bs2[i]) return false;
            }
            return true;
        }
        /// <summary>
        /// Written when "monitor_stat" or "monitor_get_inp" is sent; other commands leave it
        /// unchanged.
        /// </summary>
        public string LastSentCmd { get; set; }

        /// <summary>
        /// 넘겨준 메시지를 큐에 저장함
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="cmd"></param>
        public void SendMessage(string msg, string cmd = "")
        {
            // Uses the system default code page, the same one used for filters and for decoding
            // replies.
            Byte[] bs_msg = System.Text.Encoding.Default.GetBytes(msg);
            SendMessage(bs_msg, cmd);
        }

        /// <summary>
        /// 넘겨준 메시지를 큐에 저장함
        /// </summary>
        /// <param name="bs"></param>
        /// <param name="cmd"></param>
        public void SendMessage(byte[] bs, string cmd = "")
        {
            MsgStruct _msg;
            _msg.cmd = cmd;
            _msg.bs_msg = bs;
            // Locked because callers enqueue from other threads while TProc dequeues under the
            // same lock; the message goes out on a later pass of the thread.
            lock (qMsg) qMsg.Enqueue(_msg);
        }

        #endregion

        /// <summary>
        /// Writes to the soip log under the application base directory.
        /// </summary>
        private void ToLog(string msg)
        {
            Logger.ToLog(AppDomain.CurrentDomain.BaseDirectory, "soip", msg);
        }
        /// <summary>
        /// cmd is a tag that TProc compares with the two status command names and logs; bs_msg is
        /// sent as is.
        /// </summary>
        public struct MsgStruct
        {
            public string cmd;
            public byte[] bs_msg;
        }
    }
}
