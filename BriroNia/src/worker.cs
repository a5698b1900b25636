using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using PcapDotNet.Core;
using PcapDotNet.Packets;
using PcapDotNet.Packets.Ethernet;
using PcapDotNet.Packets.IpV4;
using ProtocolHandler;

namespace BriroNia
{
    /// <summary>
    /// Start sends these values with each snapshot request, so they default to 1 and 1 until
    /// changed.
    /// </summary>
    public class FramesPerSecond
    {
        public FramesPerSecond()
        {
            this.Second = 1;
            this.Count = 1;
        }

        public int Second { get; set; }
        public int Count { get; set; }
    }

    public class SnapShot
    {
        public SnapShot()
        {
        }

        public String ID { get; set; }
        public Int32 SequenceNo { get; set; }
        public Byte[] DataBytes { get; set; }
        public String Name { get; set; }
        public Image Image
        {
            get
            {
                // Each read decodes a new Image that the caller owns. The stream is left open
                // because GDI+ needs it for the image's lifetime.
                return Image.FromStream(new MemoryStream(this.DataBytes));
            }
        }
    }

    
    /// <summary>
    /// Holds at most two frames, because older ones are dropped before each add. The lock is static
    /// and shared by all queues. This Enqueue hides the base one, so a call through a
    /// Queue&lt;SnapShot&gt; reference skips the trim and the lock.
    /// </summary>
    public class SnapShotQueue : Queue<SnapShot>
    {
        public static Object lockObject = new Object();
        public new void Enqueue(SnapShot snapshot)
        {
            bool isLockTaken = false;
            try
            {
                // Waits up to 2 s for the lock and throws TimeoutException if it isn't taken.
                System.Threading.Monitor.TryEnter(lockObject, TimeSpan.FromSeconds(2), ref isLockTaken);
                if (!isLockTaken)
                {
                    throw new System.TimeoutException();
                }

                while (this.Count >= 2)
                {
                    this.Dequeue();
                }
                base.Enqueue(snapshot);
            }
            finally
            {
                // Ensure that the lock is released.
                if (isLockTaken) System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    public class BMPInfo
    {
        private List<byte> tempBuff;

        public String Name { get; set; }

        public BMPInfo(bool toLog = false)
        {
            this.tempBuff = new List<byte>();
            this.Name = String.Empty;
        }

        public void Clear(bool saveBuffer = false)
        {
            if (saveBuffer)
            {
                ToLog();
            }

            this.tempBuff.Clear();
        }

        public void AddFrameData(IEnumerable<byte> bs)
        {
            this.tempBuff.AddRange(bs);
        }

        public byte[] FrameDataToArray()
        {
            return this.tempBuff.ToArray();
        }

        public Boolean IsBufferEmpty()
        {
            if (this.tempBuff.Count > 0) return false;
            else return true;
        }

        private void ToLog()
        {
            // Overwrites any earlier dump for the same Name.
            String path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "bmp_" + this.Name);
            using (StreamWriter sw = new StreamWriter(path, false))
            {
                sw.BaseStream.Write(this.tempBuff.ToArray(), 0, this.tempBuff.Count);
            }
        }
    }

    public class SnapShotManager
    {
        public static FramesPerSecond FPS;

        private static Int64 ExecutionFlag = 0;
        private static SnapShotQueue qSnapShot;
        private static Queue<NetInfo> qTxNetInfo;

        public static APManager.ResponseHandler PacketHandler;

        public static void Init(String localIP)
        {
            InitPacketCapture(localIP);

            qTxNetInfo = new Queue<NetInfo>();
            qSnapShot = new SnapShotQueue();

            // FPS survives a second Init, while both queues are replaced.
            if (FPS == null) FPS = new FramesPerSecond();

            PacketHandler = ReceiveFrame;
            PCapManager.PacketReceiverMain = new PacketReceiver(PacketHandler);
            PCapManager.PacketReceiverMain.Start();
        }

        private static Dictionary<String, BMPInfo> dictBMPInfo = new Dictionary<String, BMPInfo>();

        /// <summary>
        /// Gathers a TX's frame packets (bytes 4-5 frame number, byte 7 first packet, then the
        /// image) and queues the frame as a SnapShot when a header-only packet ends it.
        /// </summary>
        private static void ReceiveFrame(PacketInfo packet)
        {
            byte[] bs = packet.Payload;
            if (bs.Length < 10 || !NetUtil.CheckHeader(bs, 0)) return;
            BMPInfo bmp;
            // Keeps one buffer per source IP, so frames from different TXs don't mix.
            if (!dictBMPInfo.TryGetValue(packet.Source, out bmp))
            {
                bmp = new BMPInfo { Name = packet.Source };
                dictBMPInfo.Add(packet.Source, bmp);
            }
            if (bs[7] == 1) bmp.Clear();
            if (bs.Length > 10)
            {
                bmp.AddFrameData(bs.Skip(10));
                return;
            }
            // A 10-byte packet with nothing gathered is ignored instead of being queued as an
            // empty frame.
            if (bmp.IsBufferEmpty()) return;
            // SequenceNo is big-endian from bytes 4 and 5, so 0x01 then 0x2C gives 300.
            qSnapShot.Enqueue(new SnapShot { ID = packet.Source, Name = packet.Source, SequenceNo = bs[4] * 0x100 + bs[5], DataBytes = bmp.FrameDataToArray() });
            bmp.Clear();
        }

        public static void InitPacketCapture(String localIP)
        {
            if (!PCapManager.Opened)
            {
                PCapManager.PCapDevice = PCapManager.GetIFDevByIP(localIP);
                PCapManager.InitLocalNetInfo(localIP, PCapManager.PCapDevice);
                // The filter passes only UDP on the snapshot port addressed to localIP. A capture
                // that is already open is kept, whatever localIP is.
                PCapManager.OpenIf(PCapManager.PCapDevice, "udp and port " + APManager.SNAPSHOT_PORT + " and dst " + localIP);
            }
        }

        public static void EnqueTx(NetInfo txNetInfo)
        {
            lock (qTxNetInfo) qTxNetInfo.Enqueue(txNetInfo);
        }
        
        public static void Stop()
        {
            // Stop moves the flag from 1 to 2, which ends the Start loop. The task then sends its
            // final requests and moves the flag to 3. Stop polls every 100 ms and gives up after
            // 11 polls, about 1.1 s.
            System.Threading.Interlocked.Increment(ref ExecutionFlag);
            int waited = 0;
            while (System.Threading.Interlocked.Read(ref ExecutionFlag) < 3)
            {
                System.Threading.Thread.Sleep(100);
                if ((waited += 1) > 10) return;
            }
        }

        /// <summary>
        /// start running.
        /// </summary>
        public static void Start()
        {
            // Resets the flag to 1, so Start can run again after Stop.
            ExecutionFlag = 1;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                while (System.Threading.Interlocked.Read(ref ExecutionFlag) == 1)
                {
                    if (qTxNetInfo.Count > 0)
                    {
                        NetInfo netInfo;
                        lock (qTxNetInfo) netInfo = qTxNetInfo.Dequeue();
                        // Entries with no MAC are dropped and skip the 10 ms pause.
                        if (String.IsNullOrEmpty(netInfo.s_mac))
                        {
                            continue;
                        }
                        APManager.SendSnapshot(netInfo, FPS.Second, FPS.Count);
                    }
                    System.Threading.Thread.Sleep(10);
                }
                foreach (AVInfo tx in AV950.slTxList.Values)
                {
                    if (tx.mac == "") continue;
                    APManager.SendSnapshot(tx, 1, 0);
                }
                System.Threading.Interlocked.Increment(ref ExecutionFlag);
            });
        }

        /// <summary>
        /// Returns null when the queue is empty. Otherwise it waits up to 2 s for the shared lock.
        /// </summary>
        public static SnapShot FetchNextSnapShot()
        {
            if (qSnapShot.Count > 0)
            {
                SnapShot snapshot = null;
                bool isLockTaken = false;
                try
                {
                    System.Threading.Monitor.TryEnter(SnapShotQueue.lockObject, TimeSpan.FromSeconds(2), ref isLockTaken);
                    if (!isLockTaken) throw new System.TimeoutException();
                    snapshot = qSnapShot.Dequeue();
                }
                finally
                {
                    // Ensure that the lock is released.
                    if (isLockTaken) System.Threading.Monitor.Exit(SnapShotQueue.lockObject);
                }
                return snapshot;
            }
        	else return null;
        }
    }
}
