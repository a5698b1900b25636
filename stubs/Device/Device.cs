// Stand-in for one device at a loopback address (default 127.0.0.2): its command port, its port-25
// command line, its telnet login, the monitor behind its serial-over-IP port and its snapshot
// sender. It prints one line per thing it receives. Run: mono Device.exe [ip]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Device
{
    public class Device
    {
        public readonly List<string> Lines = new List<string>();
        public int FramesSent;

        readonly IPAddress ip;
        bool power;
        int input = 1;
        int volume;
        int snapshotRequest;
        UdpClient snapshot;

        public Device(string ip)
        {
            this.ip = IPAddress.Parse(ip);
        }

        public static void Main(string[] args)
        {
            new Device(args.Length > 0 ? args[0] : "127.0.0.2").Start();
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Binds every port at once, then serves each on a background thread.</summary>
        public void Start()
        {
            var command = new UdpClient(new IPEndPoint(ip, 48689));
            snapshot = new UdpClient(new IPEndPoint(ip, 7777));
            Background(() => Receive(command, ConsoleOrDiscovery));
            Background(() => Receive(snapshot, SnapshotRequest));
            Listen(25, (s, from) => ReadLines(s, from, '\n', line => Print("cmd {0}: {1}", from, line)));
            Listen(23, Telnet);
            Listen(6752, (s, from) => ReadLines(s, from, '\r', line => Monitor(s, from, line)));
        }

        void Print(string format, params object[] args)
        {
            string line = string.Format(format, args);
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }

        static void Background(ThreadStart start)
        {
            new Thread(start) { IsBackground = true }.Start();
        }

        void Receive(UdpClient udp, Action<IPEndPoint, byte[]> handle)
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] bs = udp.Receive(ref from);
                if (bs.Length >= 12 && Encoding.ASCII.GetString(bs, 0, 4) == "AV9z") handle(from, bs);
            }
        }

        void Listen(int port, Action<NetworkStream, IPAddress> serve)
        {
            var listener = new TcpListener(ip, port);
            listener.Start();
            Background(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Background(() =>
                    {
                        using (client)
                        {
                            try { serve(client.GetStream(), ((IPEndPoint)client.Client.RemoteEndPoint).Address); }
                            catch (IOException) { }
                        }
                    });
                }
            });
        }

        static void Send(Stream s, string text)
        {
            byte[] bs = Encoding.ASCII.GetBytes(text);
            s.Write(bs, 0, bs.Length);
        }

        /// <summary>
        /// Hands on each line ending in end (the other of CR and LF is dropped); telnet option
        /// answers (IAC verb option) are printed as they come.
        /// </summary>
        void ReadLines(Stream s, IPAddress from, char end, Action<string> handle)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                if (b == 0xFF)
                {
                    int verb = s.ReadByte();
                    Print("telnet {0}: IAC {1} {2}", from, verb, s.ReadByte());
                }
                else if (b == end)
                {
                    handle(sb.ToString());
                    sb.Clear();
                }
                else if (b != '\r' && b != '\n')
                {
                    sb.Append((char)b);
                }
            }
        }

        void ConsoleOrDiscovery(IPEndPoint from, byte[] bs)
        {
            int command = bs[10] * 0x100 + bs[11];
            if (command == 2) Print("console {0}: {1}", from.Address, Encoding.Default.GetString(bs, 17, bs.Length - 17));
            else if (command == 1) Print("discovery {0}", from.Address);
        }

        void Telnet(NetworkStream s, IPAddress from)
        {
            s.Write(new byte[] { 0xFF, 0xFB, 0x01 }, 0, 3);
            Send(s, "login: ");
            int step = 0;
            ReadLines(s, from, '\n', line =>
            {
                if (++step == 1) { Send(s, "Password: "); return; }
                if (step > 2) Print("telnet {0}: {1}", from, line);
                Send(s, "# ");
            });
        }

        void Monitor(Stream s, IPAddress from, string command)
        {
            Print("monitor {0}: {1}", from, command);
            string reply = null;
            if (command == "PWR ON") power = true;
            else if (command == "PWR OFF") power = false;
            else if (command == "PWR?") reply = power ? "PWR=ON" : "PWR=OFF";
            else if (command == "INP?") reply = "INP=" + input;
            else if (command.StartsWith("INP ")) int.TryParse(command.Substring(4), out input);
            else if (command.StartsWith("VOL ")) int.TryParse(command.Substring(4), out volume);
            if (reply != null) Send(s, reply + "\r");
        }

        /// <summary>Command 0x0003, size 2, then second and count; count 0 stops the frames.</summary>
        void SnapshotRequest(IPEndPoint from, byte[] bs)
        {
            if (bs.Length < 16 || bs[10] * 0x100 + bs[11] != 3) return;
            int second = bs[14], count = bs[15];
            Print("snapshot {0}: second={1} count={2}", from.Address, second, count);
            int request = Interlocked.Increment(ref snapshotRequest);
            if (count > 0) Background(() => SendFrames(new IPEndPoint(from.Address, 7777), second, count, request));
        }

        void SendFrames(IPEndPoint to, int second, int count, int request)
        {
            for (int n = 1; n <= count && request == snapshotRequest; n++)
            {
                byte[] png = DrawFrame(n);
                int index = 0;
                for (int offset = 0; offset < png.Length; offset += 1400, index++)
                    SendFramePacket(to, n, index, png.Skip(offset).Take(1400).ToArray());
                SendFramePacket(to, n, index, new byte[0]);
                Interlocked.Increment(ref FramesSent);
                Thread.Sleep(second * 1000);
            }
        }

        /// <summary>AV9z header: bytes 4-5 frame number, byte 7 first packet, bytes 8-9 packet index.</summary>
        void SendFramePacket(IPEndPoint to, int frame, int index, byte[] data)
        {
            byte[] bs = new byte[10 + data.Length];
            Encoding.ASCII.GetBytes("AV9z").CopyTo(bs, 0);
            bs[4] = (byte)(frame / 0x100);
            bs[5] = (byte)(frame % 0x100);
            bs[7] = (byte)(index == 0 ? 1 : 0);
            bs[8] = (byte)(index / 0x100);
            bs[9] = (byte)(index % 0x100);
            data.CopyTo(bs, 10);
            snapshot.Send(bs, bs.Length, to);
        }

        /// <summary>A small PNG showing this device's address and the frame number.</summary>
        public byte[] DrawFrame(int n)
        {
            using (var bmp = new Bitmap(160, 60))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString(ip + " #" + n, SystemFonts.DefaultFont, Brushes.Black, 4, 20);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
