using System;
using System.Collections.Generic;
using System.Text;
using BriroNia;
using ProtocolHandler;
using Xunit;

namespace Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// Every NetUtil message starts with these 10 bytes, which CheckHeader looks for at the
        /// given offset.
        /// </summary>
        static readonly byte[] Header = { (byte)'A', (byte)'V', (byte)'9', (byte)'z', 0xFF, 0xFF, 0, 0, 0xFF, 0xFF };

        static byte[] Concat(params byte[][] parts)
        {
            var all = new List<byte>();
            foreach (var p in parts) all.AddRange(p);
            return all.ToArray();
        }

        [Fact]
        public void ConsoleCommandMessage_Bytes()
        {
            byte[] msg = NetUtil.FormatConsoleCommandMessage(NetUtil.CMD_PORT, "ls", true);
            // 0x00 0x05 is the big-endian count of the five bytes after it: 0x01 0xBE 0x31 'l'
            // 's'.
            Assert.Equal(Concat(Header, new byte[] { 0x00, 0x02, 0x00, 0x05, 0x01, 0xBE, 0x31, (byte)'l', (byte)'s' }), msg);
            Assert.True(NetUtil.CheckHeader(msg, 0));
            Assert.False(NetUtil.CheckHeader(Encoding.ASCII.GetBytes("TF6z"), 0));
        }

        [Fact]
        public void DiscoveryMessage_SkipsUnparsableIP()
        {
            byte[] msg = NetUtil.FormatDiscoveryMessage(19001, new List<string> { "127.0.0.2", "not-an-ip" });
            Assert.Equal(Concat(Header, new byte[] { 0x00, 0x01, 0x00, 0x0A, (byte)'*', (byte)'M', (byte)'U', 0x4A, 0x39, 1, 127, 0, 0, 2, 0, 0, 0, 0 }), msg);
            // A null list gives 20 bytes: the 10-byte header plus 10 with no address.
            Assert.Equal(20, NetUtil.FormatDiscoveryMessage(19001, null).Length);
            Assert.Null(NetUtil.GetAddressBytes("no-ip"));
            Assert.Equal(new byte[] { 127, 0, 0, 2 }, NetUtil.GetAddressBytes("127.0.0.2"));
        }

        /// <summary>
        /// The length is two bytes with the high one fixed at 0, so messages here must stay under
        /// 256 bytes.
        /// </summary>
        static byte[] TF(byte pid0, byte pid1, byte[] msg)
        {
            return Concat(Encoding.ASCII.GetBytes("TF6z"), new byte[] { pid0, pid1, 0, 0, 0x01, 0x02, 0x80, 0x03, 0x00, 0x07, 0x00, (byte)msg.Length }, msg);
        }

        [Fact]
        public void TFPacket_HeaderCheckAndUnformat()
        {
            var data = new TFPacketData { payload = TF(0x63, 0x01, new byte[] { 9, 8, 7 }) };
            Assert.True(TFUnformatter.UnformatData(ref data));
            Assert.Equal("TF6z", data.signature);
            // The two product bytes 0x63 0x01 become the hex text "6301".
            Assert.Equal("6301", data.product_id);
            Assert.Equal(0x0102, data.seq_id);
            Assert.Equal((NET_PROTOCOL_CMDTYPE)0x8003, data.command_type);
            Assert.Equal((NET_PROTOCOL_OPCODE)7, data.op_code);
            Assert.Equal(new byte[] { 9, 8, 7 }, data.msg);

            // The two checks accept different product ids: 6002 passes the header check, 6302
            // fails it, and 6001 fails unformatting and leaves msg null.
            Assert.True(TFUnformatter.CheckTFHeader(TF(0x60, 0x02, new byte[0])));
            Assert.False(TFUnformatter.CheckTFHeader(TF(0x63, 0x02, new byte[0])));
            var wrong = new TFPacketData { payload = TF(0x60, 0x01, new byte[0]) };
            Assert.False(TFUnformatter.UnformatData(ref wrong));
            Assert.Null(wrong.msg);
        }

        static void Put(byte[] buf, int at, params byte[] bs) { Array.Copy(bs, 0, buf, at, bs.Length); }

        [Fact]
        public void TxAndRxRecords()
        {
            // TX record: MAC at 1-6, IP at 7-10, name length then name from 11, master receiver IP
            // at 27-30, version bytes at 31-32 shown as hex "0110".
            byte[] tx = new byte[33];
            Put(tx, 1, 0x00, 0x20, 0xFE, 0x01, 0x02, 0x03, 127, 0, 0, 2, 3, (byte)'T', (byte)'X', (byte)'1');
            Put(tx, 27, 127, 0, 0, 3, 0x01, 0x10);
            AVInfo t = TFUnformatter.UnformatTx(tx);
            Assert.Equal(CNETICF.ID_TX, t.type_id);
            Assert.Equal("00:20:FE:01:02:03", t.mac);
            Assert.Equal("127.0.0.2", t.ip);
            Assert.Equal("TX1", t.name);
            Assert.Equal("127.0.0.3", t.master_receiver_ip);
            Assert.Equal("0110", t.version);

            byte[] rx = new byte[95];
            Put(rx, 1, 0x00, 0x20, 0xFE, 0x0A, 0x0B, 0x0C, 127, 0, 0, 3, 2, (byte)'R', (byte)'X');
            Put(rx, 27, 0x02, 0x00, 0x20, 0xFE, 0x01, 0x02, 0x03, 127, 0, 0, 2);
            // 0x08 0x13 is big-endian 2067, reported as the decimal string.
            Put(rx, 78, 1, 0x08, 0x13, 0, 0, 5, 127, 0, 0, 4, 127, 0, 0, 5, 0x02, 0x01);
            AVInfo r = TFUnformatter.UnformatRx(rx);
            Assert.Equal(CNETICF.ID_RX, r.type_id);
            Assert.Equal("RX127.0.0.3", r.rx_sort);
            Assert.Equal(1, r.master_receiver);
            Assert.Equal("00:20:FE:01:02:03", r.tx_mac);
            Assert.Equal("127.0.0.2", r.tx_ip);
            Assert.Equal(1, r.lcd_onoff);
            Assert.Equal("2067", r.audio_port);
            Assert.Equal(5, r.conn_method);
            Assert.Equal(new byte[] { 127, 0, 0, 5 }, r.default_target_tx_ip_2);
            Assert.Equal("0201", r.version);

            rx[34] = 0;
            Assert.Equal("0.0.0.0", TFUnformatter.UnformatRx(rx).tx_ip);

            // The KMU record uses its own offsets: master receiver IP at 8, name at 14, MAC at 26.
            byte[] kmu = new byte[32];
            Put(kmu, 0, 0x01, 0x02);
            Put(kmu, 8, 127, 0, 0, 3);
            Put(kmu, 14, (byte)'K', (byte)'M', (byte)'U');
            Put(kmu, 26, 0x00, 0x20, 0xFE, 0, 0, 9);
            AVInfo k = TFUnformatter.UnformatTx_KMU(kmu);
            Assert.Equal("127.0.0.3", k.master_receiver_ip);
            Assert.Equal("00:20:FE:00:00:09", k.mac);
            Assert.StartsWith("KMU", k.name);
        }

        [Fact]
        public void ExtraSettings_ForTxRxAndWrongSignature()
        {
            byte[] buf = new byte[260];
            // Bytes 0-2 must be 00 00 FF for anything to be extracted; clearing byte 2 below
            // leaves gateway empty.
            Put(buf, 0, 0x00, 0x00, 0xFF);
            Put(buf, 15, 127, 0, 0, 254, 255, 255, 255, 0);
            buf[251] = 9; buf[34] = 1; buf[214] = 2; buf[239] = 30;
            buf[49] = 4; buf[45] = 5; buf[222] = 6; buf[226] = 7;

            // One buffer is read as TX and then as RX; fields that do not apply to the type stay
            // at 0xFF.
            var tx = new AVExtraSetting(0);
            TFUnformatter.ExtractExtraSetting(CNETICF.ID_TX, buf, ref tx);
            Assert.Equal("127.0.0.254", tx.gateway);
            Assert.Equal("255.255.255.0", tx.netmask);
            Assert.Equal(2, tx.baudrate);
            Assert.Equal(1, tx.is_unicast);
            Assert.Equal(2, tx.bandwidth);
            Assert.Equal(30, tx.allowed_idle_mins);
            Assert.Equal(0xFF, tx.hotkey);

            var rx = new AVExtraSetting(0);
            TFUnformatter.ExtractExtraSetting(CNETICF.ID_RX, buf, ref rx);
            Assert.Equal(new byte[] { 4, 5, 6, 7 }, new[] { rx.refresh_mode, rx.hotkey, rx.ir_in, rx.mic_in });
            Assert.Equal(0xFF, rx.baudrate);

            buf[2] = 0;
            var none = new AVExtraSetting(0);
            TFUnformatter.ExtractExtraSetting(CNETICF.ID_TX, buf, ref none);
            Assert.Equal(string.Empty, none.gateway);
        }

        [Fact]
        public void AVInfo_TxAndAccessServerFlags()
        {
            var info = new AVInfo(0);
            // A null rawData reads as not TX instead of throwing.
            Assert.False(info.IsTx());
            info.rawData = new byte[20];
            info.rawData[14] = (byte)'T';
            Assert.True(info.IsTx());
            Assert.False(info.IsAccessServer());
            // Bit 0x80 of byte 19 marks an access server, but only while byte 14 marks a TX.
            info.rawData[19] = 0x80;
            Assert.True(info.IsAccessServer());
            info.rawData[14] = (byte)'R';
            Assert.False(info.IsAccessServer());
        }
    }
}
