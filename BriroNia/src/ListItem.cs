/*
 * Small data holders. IfItem describes a network interface with an optional list of IPInfo
 * addresses. HTable is a mutable key/value pair together with the string constants used as its
 * keys. ListItem is a WinForms list-view row that also carries an IP string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriroNia
{
    public class IfItem
    {
        public string Name;
        public string Value;
        public Object Tag;
        public List<IPInfo> IPList;
        public string IP;
        public string BroadCast;

        /// <summary>
        /// Only Name, IP and BroadCast are set here; Value, Tag and IPList stay null until a caller
        /// assigns them.
        /// </summary>
        public IfItem(string name, string ip, string broadcast)
        {
            Name = name;
            IP = ip;
            BroadCast = broadcast;
        }

        public override string ToString()
        {
            return string.Format("{0}[{1}({2})]", Name, IP, BroadCast);
        }
    }

    public class IPInfo
    {
        public string ip;
        public string mask;

        public IPInfo()
        {
        }
    }

    #region HTable
    /// <summary>
    /// K and V are plain get/set wrappers over _k and _v, and the parameterless constructor leaves
    /// both null.
    /// </summary>
    public class HTable
    {
        public const string K_COMPANY = "company";
        public const string K_SYS = "system";
        public const string K_IP = "host_ip";
        public const string K_MASK = "host_mask";
        public const string K_BCAST = "host_bcast";
        public const string K_IF = "net_if";
        public const string K_MAC = "host_mac";
        public const string K_AUDIO_FACTOR = "audio_factor";
        public const string K_LAN_MANAGER_URL = "lan_manager_url";
        public const string K_MONITOR_ON = "monitor_on";
        public const string K_MONITOR_OFF = "monitor_off";
        public const string K_MONITOR_STAT = "monitor_stat";
        
        public const string K_MONITOR_INP = "monitor_inp";
        public const string K_MONITOR_GET_INP = "monitor_get_inp";
        public const string K_MONITOR_SET_INP = "monitor_set_inp";
        /// <summary>
        /// This key differs from K_MONITOR_SET_INP only by its trailing underscore, so the two are
        /// distinct keys.
        /// </summary>
        public const string K_MONITOR_SET_INP_ = "monitor_set_inp_";
        public const string K_MONITOR_SET_PREV_INP = "monitor_set_prev_inp";
        
        public const string K_SETVOL = "setvol";
        public const string K_LAMP = "lamp";

        public const string K_FILTER_CLEANING = "filter_cleaning";
        public const string K_MONITOR_ON_FILTERSTRING = "on_stat";
        public const string K_MONITOR_OFF_FILTERSTRING = "off_stat";
        public const string K_SETINP_WAIT_SECS = "wait_secs";
        public const string K_BELL_FILEPATH = "bell_filepath";
        public const string K_BG_FILEPATH = "bg_filepath";
        public const string K_EnterCode_Key = "EnterCode";

        public const string K_CONSOLE_CHSELECT = "ch_select";
        public const string K_CONSOLE_DIP = "dip_switch";

        private string _k;
        private string _v;

        public HTable()
        {
        }

        public HTable(string k, string v){
            _k = k;
            _v = v;
        }
        public string K
        {
            get {
                return _k;
            }
            set {
                _k = value;
            }
        }
        public string V
        {
            get
            {
                return _v;
            }
            set
            {
                _v = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// IP defaults to an empty string rather than null, so readers can use it without a null check.
    /// </summary>
    public class ListItem : ListViewItem
    {

        public string IP
        {
            set
            {
                _ip = value;
            }
            get
            {
                return _ip;
            }
        }
        string _ip = string.Empty;

        public ListItem()
        {
        }
    }
}
