namespace BriroNia
{
    /*Packet Structure*/
    public enum DevInfoRequestFormat
    {
        Signature           = 2,        /*must be [D6 53 55 53 42 4E] ,must*/
        ProductId           = 4002,     /*must be 30 for serial number detection, must*/
        Reserved            = 6002,     /*must be 00,0000, or some random number(0000ffff), optional*/     
        SequenceId          = 8002,     /*must be random number, 4 bytes, must*/
        CommandCode         = 10002,    /*must be 0300 for device information by long packet, must*/
        DataLength          = 12002,    /*must be 0000, must*/
        DeviceType          = 14001,    /*1=av,2=camera,4=receiver*/
        FindCastMode        = 15001,    /*0=slow, 1=fast, 2=unlimited(3rd gen)*/
        ResponseMode        = 16001,    /*0=standard, 1=short*/
        ResponsePort        = 17002,    /*must be 19001, must*/        
        ExcludeIPCount      = 19001,    /*1 byte, ex: 04, optional*/
        ExcludeIPList       = 20999,    /*ip address by byte array*/
    };
    /*Packet Structure*/
    public struct InitIconInfo
    {
        public string ip;
        public int vw_x;
        public int vw_y;
        public int loc_x;
        public int loc_y;
        public int vw_cols;
        public int vw_rows;
        public int outer_vw_index;/*for vc-400 only*/
    };
    public struct IfInfo
    {
        public string ip;
        public string name;
        public string desc;
    };
    public struct CmdInfo
    {
        public string ip;
        public string cmd;
    };
    public struct AVInfoMsg
    {
        public QMsgType msg_type;
        public string target_ip;
        public string info;
    }
    /*QMsg*/
    public enum QMsgType
    {
    }
    public enum NET_PROTOCOL_CMDTYPE
    {
        /// <summary>
        /// Command types 1 to 5 use only low bits, and each reply value from 0x1000 to 0x8000 is a
        /// single high bit, so OR-ing one of each keeps both recoverable.
        /// </summary>
        CMDTYPE_TF6x0_DISCOVERY = 1,
        CMDTYPE_TF6x0_CONNECTING = 2,
        CMDTYPE_TF6x0_OPERATION = 3,
        CMDTYPE_TF6x0_NETWORK_DETECTING = 4,
        CMDTYPE_TF6x0_PS2_REPORT = 5,

        CMDTYPE_TF6x0_REPLY_NOTSUPPORT = 0x1000,
        CMDTYPE_TF6x0_REPLY_WAIT_RETRY = 0x2000,
        CMDTYPE_TF6x0_REPLY_REJECT = 0x4000,
        CMDTYPE_TF6x0_REPLY_SUCCESS = 0x8000,
        /// <summary>
        /// 2064 is 0x810, which does not set any of the high reply bits.
        /// </summary>
        CMDTYPE_AV_REPLY_SUCCESS = 2064,
        /// <summary>
        /// 0xF000 is all four reply bits together: 0x1000 | 0x2000 | 0x4000 | 0x8000.
        /// </summary>
        CMDTYPE_TF6x0_NO_REPLY = 0xF000,
        /// <summary>
        /// Clears only bit 15, so 0x8003 becomes 0x0003, while bits 0x1000 to 0x4000 remain.
        /// </summary>
        CMDTYPE_TF6x0_MASK = 0x7fff,
    }
}
