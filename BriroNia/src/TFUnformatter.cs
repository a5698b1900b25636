using System;
using System.Linq;
using System.Text;
using ProtocolHandler;

namespace BriroNia
{
    public class TFUnformatter
    {
        public static bool CheckTFHeader(byte[] buf)
        {
            const int TF6_signatureSize = 4;    // 'T', 'F', '6', 'z'

            // ---------------
            // first 4 bytes of TF6_00 check
            // --------------
            int i = 0;
            for (int j = 0; j < CNETICF.HEADER.Length; j++)
            {
                if (buf[j] != CNETICF.HEADER[j])
                    return false;
            }

            // ---------------
            // PID check
            // --------------
            i += TF6_signatureSize;
            if ((buf[i] != 0x63 || buf[i + 1] != 0x01) && (buf[i] != 0x60 || buf[i + 1] != 0x02))
            {
                return false;
            }

            return true;
        }

        public static bool UnformatData(ref TFPacketData data)
        {
            byte[] buf = data.payload.ToArray();

            // 0. check buf

            if (!CheckTFHeader(buf))
                return false;

            // 1. signature
            data.signature = "TF6z";

            // 2. PID from the message
            int nIndex = 4;
            data.product_id = string.Format("{0:X2}{1:X2}", buf[nIndex], buf[nIndex + 1]);
            nIndex += 2;

            // 3. skip the priority bytes
            nIndex += 2;  // low_prio + hi_prio

            // 4. the seq_id
            data.seq_id = buf[nIndex] * 256 + buf[nIndex + 1];
            nIndex += 2;

            // 5. command type
            data.command_type = (NET_PROTOCOL_CMDTYPE)(buf[nIndex] * 256 + buf[nIndex + 1]);
            nIndex += 2;

            // 6. op code
            data.op_code = (NET_PROTOCOL_OPCODE)(buf[nIndex] * 256 + buf[nIndex + 1]);
            nIndex += 2;

            // 7. length of the command (the value of variable nIndex could be up to 16)
            int bufLength = buf[nIndex] * 256 + buf[nIndex + 1];
            nIndex += 2;

            // 8. payload content
            data.msg = new byte[bufLength];
            Array.Copy(buf, nIndex, data.msg, 0, bufLength);

            return true;
        }

        /// <summary>
        /// unformat from byte array to AVInfo (KMU message form).
        /// </summary>
        public static AVInfo UnformatTx_KMU(byte[] buf)
        {
            AVInfo avInfo = new AVInfo(0);

            avInfo.type_id = CNETICF.ID_TX;
            avInfo.ticks = System.DateTime.Now.Ticks;
            avInfo.status = "1";

            int nIndex = 0;

            avInfo.version = string.Format("{0:X2}{1:X2}", buf[nIndex], buf[nIndex + 1]);
            nIndex += 2;
            avInfo.master_receiver_ip = string.Format("{0:d}.{1:d}.{2:d}.{3:d}", buf[nIndex + 6], buf[nIndex + 7], buf[nIndex + 8], buf[nIndex + 9]);
            nIndex += 11;
            nIndex += 1;

            avInfo.name = System.Text.Encoding.Default.GetString(buf, nIndex, 12);
            nIndex += 12;

            avInfo.mac = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", buf[nIndex], buf[nIndex + 1], buf[nIndex + 2], buf[nIndex + 3], buf[nIndex + 4], buf[nIndex + 5]);
            avInfo.sort = avInfo.mac;

            return avInfo;
        }

        public static AVInfo UnformatTx(byte[] buf)
        {
            AVInfo avInfo = new AVInfo(0);

            avInfo.type_id = CNETICF.ID_TX;
            avInfo.ticks = System.DateTime.Now.Ticks;
            avInfo.status = "1";

            int nIndex = 0; // offset

            avInfo.mac = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", buf[nIndex + 1], buf[nIndex + 2], buf[nIndex + 3], buf[nIndex + 4], buf[nIndex + 5], buf[nIndex + 6]);
            avInfo.sort = avInfo.mac;
            avInfo.ip = string.Format("{0:d}.{1:d}.{2:d}.{3:d}", buf[nIndex + 7], buf[nIndex + 8], buf[nIndex + 9], buf[nIndex + 10]); // offset 0: length
            nIndex += 11;

            avInfo.name = Encoding.Default.GetString(buf, nIndex + 1, buf[nIndex]);
            nIndex += 16;

            avInfo.master_receiver_ip = String.Format("{0:d}.{1:d}.{2:d}.{3:d}", buf[nIndex], buf[nIndex + 1], buf[nIndex + 2], buf[nIndex + 3]);
            nIndex += 4;

            avInfo.version = string.Format("{0:X2}{1:X2}", buf[nIndex], buf[nIndex + 1]);
            nIndex += 2;

            return avInfo;
        }

        /// <summary>
        /// unformat from byte array to AVInfo.
        /// </summary>
        public static AVInfo UnformatRx(byte[] buf)
        {
            AVInfo avInfo = new AVInfo(0);

            avInfo.type_id = CNETICF.ID_RX;
            avInfo.ticks = System.DateTime.Now.Ticks;
            avInfo.status = "1";

            int nIndex = 0;

            // NET_ICF_COMMON part
            avInfo.mac = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", buf[nIndex + 1], buf[nIndex + 2], buf[nIndex + 3], buf[nIndex + 4], buf[nIndex + 5], buf[nIndex + 6]);
            avInfo.ip = string.Format("{0:d}.{1:d}.{2:d}.{3:d}", buf[nIndex + 7], buf[nIndex + 8], buf[nIndex + 9], buf[nIndex + 10]); // offset 0: length
            nIndex += 11;

            avInfo.name = System.Text.Encoding.Default.GetString(buf, nIndex + 1, buf[nIndex]);
            nIndex += 16;

            avInfo.rx_sort = avInfo.name + avInfo.ip;

            // Master RX
            avInfo.master_receiver = (buf[nIndex] == 0x02) ? 1 : 0;
            nIndex += 1;

            // Connected TX agent info.
            if (buf[nIndex + 6] != 0x00)
            {
                avInfo.tx_mac = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", buf[nIndex], buf[nIndex + 1], buf[nIndex + 2], buf[nIndex + 3], buf[nIndex + 4], buf[nIndex + 5]);
                avInfo.tx_ip = string.Format("{0:d}.{1:d}.{2:d}.{3:d}", buf[nIndex + 6], buf[nIndex + 7], buf[nIndex + 8], buf[nIndex + 9]); // offset 0: length)
            }
            else
            {
                avInfo.tx_ip = "0.0.0.0";
                avInfo.tx_mac = "00:00:00:00:00:00";
            }
            nIndex += 50;    // NET_RX_SETTING

            avInfo.lcd_onoff = buf[nIndex];
            nIndex += 1;

            // Audio Port
            avInfo.audio_port = string.Format("{0:d}", buf[nIndex] * 256 + buf[nIndex + 1]);
            nIndex += 2;

            // Serial Port Number, Total number of second PC IP settings.
            nIndex += 2;
            avInfo.conn_method = buf[nIndex];
            nIndex += 1;

            // Second PC IP
            System.Array.Copy(buf, nIndex, avInfo.default_target_tx_ip_1, 0, 4);
            nIndex += 4;
            System.Array.Copy(buf, nIndex, avInfo.default_target_tx_ip_2, 0, 4);
            nIndex += 4;

            // Version
            avInfo.version = string.Format("{0:X2}{1:X2}", buf[nIndex], buf[nIndex + 1]);
            nIndex += 2;

            // Reserved Extra Data Length
            nIndex += 1;

            return avInfo;
        }

        /// <summary>
        /// </summary>
        /// <param name="type_id">0 for TX NET_TX_COMMON, 1 for RX NET_RX_COMMON</param>
        /// <param name="setting">the extra setting to fill in</param>
        public static void ExtractExtraSetting(int type_id, byte[] buf, ref AVExtraSetting setting)
        {
            // 確認Extra setting的開頭是否為特徵值: must be 0x00 0x00 0xff
            if ((buf[0] != 0x00 || buf[1] != 0x00 || buf[2] != 0xff))
                return;

            int nIndex = 3;
            int nValue = 0;

            // Some data that are included at beginning on extra setting of TX.
            nIndex += 12;
            
            // gateway
            nValue = nIndex;

            setting.gateway = string.Format("{0:d}.{1:d}.{2:d}.{3:d}", buf[nValue], buf[nValue + 1], buf[nValue + 2], buf[nValue + 3]);
            nValue += 4;
            setting.netmask = string.Format("{0:d}.{1:d}.{2:d}.{3:d}", buf[nValue], buf[nValue + 1], buf[nValue + 2], buf[nValue + 3]);
            nIndex -= 12;
            if (type_id == CNETICF.ID_TX)
            {
                    nValue = nIndex + 248;
                    if (buf[nValue] > 6)
                        setting.baudrate = 2;	// 115200
                    else
                        setting.baudrate = buf[nValue];


                    nValue = nIndex + 31;
                    setting.is_unicast = buf[nValue];	// Multicast / Unicast

                    nValue = nIndex + 211;
                    setting.bandwidth = buf[nValue];	// Bandwidth:0 Auto, 1 Full LAN, 2 Gigabit LAN, 3 WiFi.N

                    nValue = nIndex + 236;
                    setting.allowed_idle_mins = buf[nValue];	// Allowed Idle Minutes:0 Disable, Others enable.
            }
            else if (type_id == CNETICF.ID_RX)
            {
                // RX hotkey method
                nValue = nIndex + 46;
                setting.refresh_mode = buf[nValue];	// RX RX_REFRESH_METHOD_E
                nValue = nIndex + 42;
                setting.hotkey = buf[nValue];	// RX HOTKEY_DEFINE_E

                nValue = nIndex + 219;
                setting.ir_in = buf[nValue];	// IR in from 3.5 mm jack

                nValue = nIndex + 223;
                setting.mic_in = buf[nValue];	// SPDIF-in jack (MIC in on the control panel)
            }
            else
            {
            }
        }
    }
}
