/*
 * A mutable struct holding one record: naming, addressing, status and timing, routing targets,
 * video-wall layout kept as strings, and an optional raw byte buffer. The constructor sets textual
 * defaults, and the helper methods read fixed positions in rawData to classify the record.
 * Assigning the struct copies its scalar fields, but every byte-array field stays shared between
 * the copies.
 */
using System;

namespace BriroNia
{
    public struct AVInfo
    {
        public string sort;
        public string rx_sort;
        public int type_id;
        public string name;
        public string mac;
        public string ip;
        public string status;
        public long ticks;
        public int master_receiver;	//RX
        public string master_receiver_ip;	//RX
        public int connect_type;	//TX & RX
        public int is_um;	//RX
        public int lcd_onoff;
        public int old_lcd_onoff;
        public string audio_port;
        public string tx_ip;
        public string tx_mac;
        public string tx_name;

        public byte conn_method;
        public byte[] default_target_tx_ip_1;
        public byte[] default_target_tx_ip_2;

        public string version;

        public bool is_virtual;
        public bool is_visible;
        public int image_index;

        public byte[] vw_settings;
        public string hostname_id;
        public string ch_select;
        public string dip_switch;
        public string ast_device_status;

        public string en_video_wall;
        public string vw_max_row;
        public string vw_max_column;
        public string vw_row;
        public string vw_column;
        public string vw_ow;
        public string vw_oh;
        public string vw_vw;
        public string vw_vh;
        public string vw_rotate;
        public DateTime dt;
        public string soip_type2;
        public string no_kmoip;
        public string no_usb;
        public bool deleted;

        public VWScreenMode ScreenMode { get; set; }

        public bool IsConsole { get; set; }

        //User-managed
        public string lamp;

        public byte[] rawData;

        public AVInfo(int i)
        {
            sort = "0";
            rx_sort = "0";
            type_id = 0;
            name = "";
            mac = "";
            ip = "";
            status = "0";
            ticks = 0;
            master_receiver = 0;
            master_receiver_ip = "";
            connect_type = 0;
            is_um = -1;
            lcd_onoff = 255;
            old_lcd_onoff = 255;
            audio_port = "2066";
            tx_ip = "0.0.0.0";
            tx_mac = "00:00:00:00:00:00";
            version = string.Empty;
            conn_method = 0;
            default_target_tx_ip_1 = new byte[4];
            default_target_tx_ip_2 = new byte[4];
            is_virtual = false;
            is_visible = true;
            image_index = 0;
            vw_settings = new byte[4];
            hostname_id = string.Empty;
            ch_select = string.Empty;
            dip_switch = "0000";
            ast_device_status = string.Empty;
            en_video_wall = "n";
            vw_max_row = "0";
            vw_max_column = "0";
            vw_row = "0";
            vw_column = "0";
            vw_oh = "0";
            vw_ow = "0";
            vw_vh = "0";
            vw_vw = "0";
            vw_rotate = "0";
            dt = DateTime.Now;
            soip_type2 = string.Empty;
            no_usb = string.Empty;
            no_kmoip = string.Empty;
            deleted = false;
            tx_name = string.Empty;
            ScreenMode = VWScreenMode.LandScape;
            IsConsole = false;
            lamp = "";
            rawData = null;
        }
    
        #region
        /// <summary>
        /// Returns only name, so controls and debuggers that display an object through ToString
        /// show the record's name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }


        /// <summary>
        /// Positions in rawData are packed as index * 1000 + length. getIndex(14001) is 14 and
        /// getLength(14001) is 1, and 16004 means four bytes starting at index 16.
        /// </summary>
        int getIndex(int v) { return v / 1000; }
        int getLength(int v) { return v % 1000; }
        /// <summary>
        /// Compares the single byte at rawData[14] with the character. A null buffer gives false,
        /// and a non-null buffer must hold at least 15 bytes.
        /// </summary>
        bool IsType(char t)
        {
            if (rawData == null) return false;
            int k = getIndex(14001);
            if (rawData[k] == t) return true;
            return false;
        }
        public bool IsTx()
        {
            return IsType('T');
        }

        /// <summary>
        /// True only when rawData marks the record 'T' and the last byte of the four-byte field at
        /// 16004 has its high bit set, that is rawData[19] &amp; 0x80 equals 0x80. The buffer needs
        /// at least 20 bytes here.
        /// </summary>
        public bool IsAccessServer()
        {
            if (rawData == null) return false;
            if (!IsTx()) return false;
            int idx = getIndex(16004);
            byte b = (byte)(rawData[idx + 3] & 0x80);
            if (b == 0x80) return true;
            return false;
        }

        #endregion
    }
}
