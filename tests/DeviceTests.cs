using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BriroNia;
using BriroNia.SoIPAgent;
using Xunit;

namespace Tests
{
    /// <summary>Two device stand-ins on loopback: the text monitor's at 127.0.0.2, the hex monitor's at 127.0.0.3.</summary>
    public class Devices
    {
        public readonly Device.Device Text = new Device.Device("127.0.0.2");
        public readonly Device.Device Hex = new Device.Device("127.0.0.3");

        /// <summary>
        /// Started once for every test in DeviceTests, so checks search the whole shared line log,
        /// not its end.
        /// </summary>
        public Devices()
        {
            Text.Start();
            Hex.Start();
        }
    }

    public class DeviceTests : IClassFixture<Devices>
    {
        readonly Devices devices;

        public DeviceTests(Devices devices)
        {
            this.devices = devices;
        }

        /// <summary>
        /// Polls every 100 ms, seconds * 10 times, and checks once more after the last sleep. The
        /// default of 15 gives 150 polls.
        /// </summary>
        static void WaitUntil(Func<bool> done, int seconds = 15)
        {
            bool ok = done();
            for (int i = 0; i < seconds * 10 && !ok; i++, ok = done()) Thread.Sleep(100);
            Assert.True(ok);
        }

        static void WaitForLine(Device.Device device, string line)
        {
            // The device threads append to Lines, so reads take the same lock.
            WaitUntil(() => { lock (device.Lines) return device.Lines.Contains(line); });
        }

        [Fact]
        public void CmdAgent_BringsCommandsToTheDevice()
        {
            CmdAgent.Execute("127.0.0.2", "static execute");
            WaitForLine(devices.Text, "console 127.0.0.1: static execute");

            new CmdAgent("127.0.0.2", "execute").Execute();
            WaitForLine(devices.Text, "console 127.0.0.1: execute");

            new CmdAgent("127.0.0.2", "started").Start();
            WaitForLine(devices.Text, "console 127.0.0.1: started");

            new CmdAgent("127.0.0.2", "bc client").StartEx();
            WaitForLine(devices.Text, "console 127.0.0.1: bc client");

            // Executex reaches the device's cmd listener, not the console one the other calls use.
            new CmdAgent("127.0.0.2", "on port 25").Executex();
            WaitForLine(devices.Text, "cmd 127.0.0.1: on port 25");

            Assert.Throws<FormatException>(() => CmdAgent.Execute("127.0.0.256", "never"));
            Assert.Throws<FormatException>(() => new CmdAgent("not-an-ip", "never").Execute());
            // Gives a stray packet time to arrive before checking that none did.
            Thread.Sleep(300);
            lock (devices.Text.Lines) Assert.DoesNotContain(devices.Text.Lines, l => l.EndsWith("never"));
        }

        [Fact]
        public void Telnet_LogsInWritesAndReads()
        {
            var conn = new TelnetConnection("127.0.0.2", 23);
            Assert.True(conn.IsConnected);
            Assert.Equal("# ", conn.Login("root", "secret", 300));
            WaitForLine(devices.Text, "telnet 127.0.0.1: IAC 254 1");

            conn.WriteLine("uname");
            WaitForLine(devices.Text, "telnet 127.0.0.1: uname");
            Assert.Equal("# ", conn.Read());
            conn.Close();

            // An empty host never connects. Login gives an empty string, and Write and Close do
            // nothing harmful.
            var none = new TelnetConnection(string.Empty, 23);
            Assert.Equal(string.Empty, none.Login("root", "secret", 100));
            Assert.False(none.IsConnected);
            none.Write("uname");
            none.Close();
        }

        [Fact]
        public void SoIP_MonitorPowerInputAndRunOnceCommands()
        {
            var settings = new SoIPCommandSettings("SoIPCommandSettings.xml");
            var text = new SoIPConnection("127.0.0.1", "127.0.0.2")
            {
                MonitorOnFilter = Encoding.Default.GetBytes("PWR=ON"),
                MonitorOffFilter = Encoding.Default.GetBytes("PWR=OFF"),
                INPRegex = @"INP=\d+"
            };
            SoIPConnection.AddMonitorOnOffFilter(SoIPConnection.MonitorOnOff.ON, "PWR=ON");
            SoIPConnection.AddMonitorOnOffFilter(SoIPConnection.MonitorOnOff.OFF, "PWR=OFF");
            var hex = new SoIPConnection("127.0.0.1", "127.0.0.3");
            text.Start();
            hex.Start();

            foreach (var c in new[] { text, hex })
            {
                string ip = c.Target_IP;
                c.SendMessage(settings.GetCommand(ip, "monitor_on"));
                c.SendMessage(settings.GetCommand(ip, "monitor_stat"), "monitor_stat");
            }
            // Queued right behind the status query: the status reply is still read as status.
            text.SendMessage("INP?\r", "monitor_get_inp");
            WaitUntil(() => text.IsMonitorOnOff == SoIPConnection.MonitorOnOff.ON && hex.IsMonitorOnOff == SoIPConnection.MonitorOnOff.ON);
            Assert.True(text.ConnectionAlive);
            WaitForLine(devices.Hex, "monitor 127.0.0.1: PWR ON");

            foreach (var c in new[] { text, hex })
            {
                string ip = c.Target_IP;
                c.SendMessage(settings.GetCommand(ip, "monitor_off"));
                c.SendMessage(settings.GetCommand(ip, "monitor_stat"), "monitor_stat");
            }
            WaitUntil(() => text.IsMonitorOnOff == SoIPConnection.MonitorOnOff.OFF && hex.IsMonitorOnOff == SoIPConnection.MonitorOnOff.OFF);
            WaitForLine(devices.Hex, "monitor 127.0.0.1: PWR OFF");

            text.SendMessage("INP 3\r");
            text.SendMessage("INP?\r", "monitor_get_inp");
            WaitUntil(() => text.InputSource == "INP=3");

            // An entry in state 1 takes the next reply as its Response.
            text.RunOnceCommandDict["stat"] = new SoIPConnection.CommandInfo { ReqTime = DateTime.Now, State = 1 };
            text.SendMessage("PWR?\r");
            WaitUntil(() => text.RunOnceCommandDict["stat"].Response != null);
            Assert.Equal("PWR=OFF\r", Encoding.Default.GetString(text.RunOnceCommandDict["stat"].Response.ToArray()));
            text.RunOnceCommandDict.Remove("stat");

            text.RunOnceCommandDict["silent"] = new SoIPConnection.CommandInfo { ReqTime = DateTime.Now, State = 1 };
            text.SendMessage("HELLO\r");
            // With no reply, the entry still reaches state 2, and Response stays null.
            WaitUntil(() => text.RunOnceCommandDict["silent"].State == 2);
            Assert.Null(text.RunOnceCommandDict["silent"].Response);

            text.ToTerminate = false;
            Thread.Sleep(1500);
            text.SendMessage("PWR ON\r");
            Thread.Sleep(3000);
            lock (devices.Text.Lines) Assert.Equal(1, devices.Text.Lines.Count(l => l == "monitor 127.0.0.1: PWR ON"));
            hex.ToTerminate = true;
        }

        [Fact]
        public void SoIP_LinkClosedByTheDeviceEndsTheConnection()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Parse("127.0.0.4"), 6752);
            listener.Start();
            try
            {
                var c = new SoIPConnection("127.0.0.1", "127.0.0.4");
                c.Start();
                listener.AcceptTcpClient().Close();
                WaitUntil(() => !c.ConnectionAlive && c.ToTerminate, 10);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void Snapshots_ReceivedFromTheTxAndStopped()
        {
            SnapShotManager.FPS = new FramesPerSecond { Second = 1, Count = 60 };
            AV950.slTxList["127.0.0.3"] = new AVInfo(0) { ip = "127.0.0.3", mac = "00:20:FE:00:00:03" };
            SnapShotManager.Init("127.0.0.1");
            SnapShotManager.Start();
            SnapShotManager.EnqueTx(new NetInfo("127.0.0.3", "00:20:FE:00:00:03"));
            try
            {
                SnapShot snapshot = null;
                WaitUntil(() => (snapshot = SnapShotManager.FetchNextSnapShot()) != null);
                Assert.Equal("127.0.0.3", snapshot.ID);
                // The frame bytes arrive unchanged from what the device drew for that sequence
                // number.
                Assert.Equal(devices.Hex.DrawFrame(snapshot.SequenceNo), snapshot.DataBytes);
                Assert.Equal(new System.Drawing.Size(160, 60), snapshot.Image.Size);

                SnapShotManager.Stop();
                // Stop tells the Tx to send zero frames per second.
                WaitForLine(devices.Hex, "snapshot 127.0.0.1: second=1 count=0");
                int sent = devices.Hex.FramesSent;
                Thread.Sleep(2500);
                // Over 2.5 s no further frame may be sent after the stop.
                Assert.Equal(sent, devices.Hex.FramesSent);
            }
            finally
            {
                // PCapManager is static, so the capture device is closed even when an assert
                // fails.
                PCapManager.Close();
            }
        }
    }
}
