using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BriroNia.SoIPAgent;
using Xunit;

namespace Tests
{
    public class SoIPSettingsTests : IDisposable
    {
        internal static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Tests write to the settings, so each test gets its own copy under a unique name, deleted
        /// in Dispose.
        /// </summary>
        readonly string file = "settings_" + Guid.NewGuid().ToString("N") + ".xml";

        public SoIPSettingsTests()
        {
            File.Copy(Path.Combine(Base, "SoIPCommandSettings.xml"), Path.Combine(Base, file));
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(Base, file));
        }

        /// <summary>
        /// Text commands are compared using the system default encoding.
        /// </summary>
        static byte[] Text(string s) { return Encoding.Default.GetBytes(s); }

        [Fact]
        public void Settings_MonitorsIPsAndCommandBytes()
        {
            var settings = new SoIPCommandSettings(file);
            Assert.Equal(new[] { "TEXT_MONITOR01", "HEX_MONITOR01" }, settings.GetAllMonitors());
            Assert.Equal("127.0.0.1", settings.GetLocalIP());
            Assert.Equal(new[] { "127.0.0.2" }, settings.GetRxIPs("TEXT_MONITOR01"));
            Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, settings.GetRxIPs("all"));
            Assert.Empty(settings.GetRxIPs("NONE"));

            Assert.Equal(Text("PWR ON\r"), settings.GetCommand("127.0.0.2", "monitor_on"));
            Assert.Equal(Text("PWR?\r\n"), settings.GetCommand("127.0.0.3", "monitor_stat"));
            // The parameter is filled in, and 0 is used when none is passed.
            Assert.Equal(Text("VOL 30\r"), settings.GetCommand("127.0.0.2", "setvol", 30));
            Assert.Equal(Text("VOL 0\r"), settings.GetCommand("127.0.0.2", "setvol"));
            // An unknown IP, or a command the monitor lacks, gives an empty array rather than
            // null.
            Assert.Empty(settings.GetCommand("127.0.0.9", "monitor_on"));
            Assert.Empty(settings.GetCommand("127.0.0.3", "setvol"));
            Assert.Equal(SoIPCommand.CommandFormat.Binary, settings.GetSoIPCommand("127.0.0.3", "monitor_on").Format);
        }

        [Fact]
        public void Command_HexTokensAndParameterBytes()
        {
            // Invalid "ZZ" and out-of-range "1FF" tokens are skipped, and the "\n" argument is
            // added as a final 0x0A.
            var fixedCmd = new SoIPCommand(XElement.Parse("<Command name='a' format='hex'>01 ZZ 1FF 0D</Command>"), "\n");
            Assert.Equal(new byte[] { 0x01, 0x0D, 0x0A }, fixedCmd.GetCommandInBytes());

            var param = new SoIPCommand(XElement.Parse("<Command name='v' format='hex' hasParameter='1'>56 X2 X</Command>"));
            Assert.True(param.HasParameter());
            // "X2" writes the parameter as two bytes, low first, and "X" writes the low byte: 300
            // = 0x012C gives 2C 01, then 2C.
            Assert.Equal(new byte[] { 0x56, 0x2C, 0x01, 0x2C }, param.GetCommandInBytes(300));

            var upper = new SoIPCommand(XElement.Parse("<Command name='b' format='HEX'>01</Command>"));
            // The format value is case-sensitive, so "HEX" falls back to Text.
            Assert.Equal(SoIPCommand.CommandFormat.Text, upper.Format);
        }

        [Fact]
        public void SetEnabled_IsReadBackByCheckMonitor()
        {
            var settings = new SoIPCommandSettings(file);
            Assert.True(settings.CheckMonitor("TEXT_MONITOR01"));
            settings.SetEnabled("TEXT_MONITOR01", false);
            Assert.False(settings.CheckMonitor("TEXT_MONITOR01"));
            // SetEnabled writes to the file, as a fresh instance reads the change back.
            Assert.False(new SoIPCommandSettings(file).CheckMonitor("TEXT_MONITOR01"));
            settings.SetEnabled("TEXT_MONITOR01", true);
            Assert.True(new SoIPCommandSettings(file).CheckMonitor("TEXT_MONITOR01"));
        }

        [Fact]
        public void DeleteMonitor_IsWrittenToTheFile()
        {
            var settings = new SoIPCommandSettings(file);
            settings.DeleteMonitor("HEX_MONITOR01");
            Assert.Empty(settings.GetCommand("127.0.0.3", "monitor_on"));
            Assert.Equal(new[] { "127.0.0.2" }, settings.GetRxIPs("all"));
            Assert.Equal(new[] { "TEXT_MONITOR01" }, new SoIPCommandSettings(file).GetAllMonitors());
        }

        [Fact]
        public void CommandRules_FromTheSettingsFile()
        {
            var rules = Resource.GetCommandRule("/" + file);
            Assert.Equal(2, rules.Count);
            Assert.Equal("1", rules[Resource.K_CR_MonitorOffOnAudioBroadcast]);
            Assert.Equal("3,10", rules[Resource.K_CR_ScheduleChangeConnectionRebootTxTimesAndInterval]);
        }
    }
}
