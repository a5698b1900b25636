/*
 * A value type that carries address strings, single-byte option values, an idle-minutes count, a
 * change marker and two four-byte address arrays; it holds data only and no code in it acts on the
 * values.
 */
namespace BriroNia
{
    public struct AVExtraSetting
    {
        public int type_id;
        public string ip;
        public string mac;
        public string netmask;
        public string gateway;

        public byte baudrate;

        public byte is_unicast;

        public byte bandwidth;
        public byte refresh_mode;
        public byte hotkey;
        public byte ir_in;
        public byte mic_in;

        public byte conn_method;
        public byte[] tx_ip_1;
        public byte[] tx_ip_2;

        public int allowed_idle_mins;
        public byte ValueChanged;
        /// <summary>
        /// Every field gets an explicit start value. Strings start empty and the option bytes start
        /// at 0xFF. conn_method, ValueChanged and allowed_idle_mins start at zero, and type_id
        /// starts at ProtocolHandler.CNETICF.ID_TX. Each target array is four zero bytes, so
        /// callers can write octets into it without a null check. Copies of the struct share these
        /// two arrays.
        /// </summary>
        public AVExtraSetting(int i)
        {
            type_id = ProtocolHandler.CNETICF.ID_TX;
            ip = string.Empty;
            mac = string.Empty;
            netmask = string.Empty;
            gateway = string.Empty;
            baudrate = 0xFF;
            is_unicast = 0xFF;
            bandwidth = 0xFF;
            refresh_mode = 0xFF;
            hotkey = 0xFF;
            ir_in = 0xFF;
            mic_in = 0xFF;
            conn_method = 0;
            tx_ip_1 = new byte[4];
            tx_ip_2 = new byte[4];
            ValueChanged = 0;
            allowed_idle_mins = 0;
        }
    }
}
