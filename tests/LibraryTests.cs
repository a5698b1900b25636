using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriroNia;
using BriroNia.SoIPAgent;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Prefix, then year, month and day padded to 4, 2 and 2 digits, then ".log".
        /// </summary>
        static string Today(string prefix)
        {
            DateTime n = DateTime.Now;
            return string.Format("{0}{1:d4}{2:d2}{3:d2}.log", prefix, n.Year, n.Month, n.Day);
        }

        static void Background(ThreadStart start)
        {
            new Thread(start) { IsBackground = true }.Start();
        }

        [Fact]
        public void IPC_EchoRoundTripAndFramingError()
        {
            // The server loop never returns, so it runs on a background thread. The sleep lets it
            // start listening before clients connect.
            Background(new IPCServer().Go);
            Thread.Sleep(300);

            using (var raw = new TcpClient("127.0.0.1", IPCServer.IPCPORT))
            {
                // A two-byte zero frame makes the server drop the link. Read then gives 0 for end
                // of stream instead of timing out after 5 s.
                raw.GetStream().Write(new byte[] { 0, 0 }, 0, 2);
                raw.ReceiveTimeout = 5000;
                Assert.Equal(0, raw.GetStream().Read(new byte[1], 0, 1));
            }

            var client = new IPCClient();
            Assert.True(client.tryConnect(false));
            Background(client.Go);
            var msg = new QueMsg("hello");
            msg.Send();
            Assert.Equal("echo:hello", msg.Receive());
        }

        [Fact]
        public void Logs_DailyFilesAndExceptionPath()
        {
            string logDir = Path.Combine(SoIPSettingsTests.Base, "log");
            if (Directory.Exists(logDir)) Directory.Delete(logDir, true);
            string marker = Guid.NewGuid().ToString("N");
            string other = Path.Combine(Path.GetTempPath(), marker);
            Directory.CreateDirectory(other);
            string notADir = Path.Combine(other, "file");
            File.WriteAllText(notADir, "");
            // A file cannot serve as a log folder. The failure, with that path, goes to the
            // exception_ log under the default folder.
            Logger.ToLog(notADir, "bad", marker);
            Assert.Contains(notADir, File.ReadAllText(Path.Combine(logDir, Today("exception_"))));

            Logger.ToLog(marker);
            Assert.Contains(marker, File.ReadAllText(Path.Combine(logDir, Today(""))));

            // A given base folder gets its own log subfolder, with the category as file prefix.
            Logger.ToLog(other, "net", marker);
            Assert.Contains(marker, File.ReadAllText(Path.Combine(other, "log", Today("net_"))));

            SoIPLogger.ToLog(marker);
            Assert.Contains(marker, File.ReadAllText(Path.Combine(SoIPLogger.LogPath, "log", Today("soip_"))));

            // A failed write leaves both loggers free for other threads.
            string daily = Path.Combine(logDir, Today(""));
            File.Delete(daily);
            // A folder in place of today's log file makes the next write fail.
            Directory.CreateDirectory(daily);
            Assert.ThrowsAny<Exception>(() => Logger.ToLog(marker));
            string soipBase = SoIPLogger.LogPath;
            SoIPLogger.LogPath = notADir;
            Assert.ThrowsAny<Exception>(() => SoIPLogger.ToLog(marker));
            SoIPLogger.LogPath = soipBase;
            Directory.Delete(daily);
            var other_thread = new Thread(() => { Logger.ToLog(marker + "2"); SoIPLogger.ToLog(marker + "2"); });
            other_thread.Start();
            Assert.True(other_thread.Join(5000));
            Directory.Delete(other, true);
        }

        [Fact]
        public void Capture_FindsLoopbackAndItsMac()
        {
            PCapManager.InitPcap("127.0.0.1");
            Assert.True(PCapManager.Opened);
            Assert.NotNull(PCapManager.PCapDevice);
            Assert.Equal("00:00:00:00:00:00", PCapManager.LocalNetInfo.s_mac);
            Assert.Equal(new byte[] { 127, 0, 0, 1 }, PCapManager.LocalNetInfo.bs_ip);
            Assert.Equal("127.0.0.1", PCapManager.LocalNetInfo.ipv4_ip.ToString());
            PCapManager.Close();
            Assert.False(PCapManager.Opened);
            Assert.Null(PCapManager.GetIFDevByIP("127.0.0.250"));
        }

        [Fact]
        public void NetInfo_ParsesMacForms()
        {
            // Dashed and bare hex forms both come out as colon-separated upper-case hex.
            var dashed = new NetInfo("127.0.0.2", "00-20-FE-00-00-01");
            Assert.Equal("00:20:FE:00:00:01", dashed.mac);
            Assert.Equal(new byte[] { 0, 0x20, 0xFE, 0, 0, 1 }, dashed.bs_mac);
            Assert.Equal("00:20:FE:00:00:01", dashed.ma_mac.ToString());
            Assert.Equal("00:20:FE:00:00:01", new NetInfo("127.0.0.2", "0020FE000001").mac);
            // One bad half clears the other too: a bad IP zeroes the MAC bytes, and a bad MAC
            // empties the IP.
            var badIp = new NetInfo("no-ip", "00:20:FE:00:00:01");
            Assert.Equal(string.Empty, badIp.ip);
            Assert.Equal(new byte[6], badIp.bs_mac);
            foreach (string badMac in new[] { "not-a-mac", null })
            {
                var bad = new NetInfo("127.0.0.2", badMac);
                Assert.Equal(string.Empty, bad.ip);
                Assert.Equal(new byte[4], bad.bs_ip);
            }
        }

        /// <summary>
        /// Calls the protected On* handler, so input can be simulated without a window or message
        /// loop.
        /// </summary>
        internal static void Raise(Control c, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
        }

        static T Child<T>(Control parent, string name) where T : Control
        {
            // Searches all nested children. A name that is not found throws on [0].
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void AVIcon_StatusFocusClickAndMouse()
        {
            var icon = new UC_AVIcon();
            Assert.Equal(4, icon.imageList1.Images.Count);
            Assert.Equal(0, icon.ImageIndex);
            icon.SetStatus("2");
            // The image index is the status plus one: "2" gives 3, and "0" gives 1, which also
            // resets VW_X to -1.
            Assert.Equal(3, icon.ImageIndex);
            icon.VW_X = 2;
            icon.SetStatus("0");
            Assert.Equal(1, icon.ImageIndex);
            Assert.Equal(-1, icon.VW_X);

            icon.UseCheckbox = true;
            // With the checkbox in use, focusing also checks the icon, and clearing focus unchecks
            // it.
            icon.SetFocus();
            Assert.True(icon.IsFocused);
            Assert.True(icon.IsChecked);
            icon.ClearFocus();
            Assert.False(icon.IsFocused);
            Assert.False(icon.IsChecked);

            var senders = new List<object>();
            icon.UCMouseDown += (s, e) => senders.Add(s);
            icon.UCClick += (s, e) => senders.Add(s);
            icon.UCMouseUp += (s, e) => senders.Add(s);
            icon.UCMouseHover += (s, e) => senders.Add(s);
            icon.btnIcon.PerformClick();
            Assert.True(icon.IsChecked);
            Raise(Child<Label>(icon, "label1"), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 3, 4, 0));
            Raise(icon.btnIcon, "OnMouseHover", EventArgs.Empty);
            // Every event reports the icon itself as sender, not the inner control that got the
            // input.
            Assert.Equal(new object[] { icon, icon, icon, icon }, senders);

            icon.CheckboxEnabled = false;
            icon.btnIcon.PerformClick();
            // With the checkbox disabled, a click raises no event at all.
            Assert.Equal(4, senders.Count);

            icon.SetSize(80, 61);
            // The width is the given width plus 15: 80 gives 95. The button takes the height
            // unchanged.
            Assert.Equal(95, icon.Width);
            Assert.Equal(61, icon.btnIcon.Height);
        }

        [Fact]
        public void PicBox_ReRaisesMouseEventsAsItself()
        {
            var tile = new VWPicBox { RxIP = "127.0.0.2" };
            object sender = null;
            tile.ImageMouseDown += (s, e) => sender = s;
            Raise(Child<PictureBox>(tile, "picbox"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 6, 0));
            Assert.Same(tile, sender);
        }

        [Fact]
        public void SmallParts()
        {
            var info = new CAVInfo();
            info.SetValue("name", "tx1");
            info.SetValueList(new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("ip", "127.0.0.2") });
            Assert.Equal("tx1", info["name"]);
            Assert.Equal("127.0.0.2", info.ip);
            // An unknown key throws instead of giving null.
            Assert.Throws<NullReferenceException>(() => info["unknown"]);

            var handler = new CDeviceHandler(new AVInfo(0));
            handler.Start();
            // An AVInfo(0) device gets no worker thread on Start.
            Assert.Null(handler.DeviceThread);

            Assert.Equal("eth0[127.0.0.1(127.255.255.255)]", new IfItem("eth0", "127.0.0.1", "127.255.255.255").ToString());

            string path = Path.GetTempFileName();
            var file = new FileInfo(path);
            Assert.False(FileUtility.IsFileLocked(file));
            using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(FileUtility.IsFileLocked(file));
            }
            File.Delete(path);
            // A file that no longer exists also reports as locked.
            Assert.True(FileUtility.IsFileLocked(file));
        }
    }
}
