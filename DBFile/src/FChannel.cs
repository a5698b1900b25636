/*
 * Holds one record of the channel table as a fixed array of twelve string fields. Each record is
 * stored in channel_<channel_no>.txt, with the channel number as a string key rather than a
 * generated id. Records are read back through FObject.GetAllData and matched on that key, and Add
 * and Update both overwrite the file for the current key.
 */
using System;
using System.Text;
using System.Data;

namespace DBFile
{
    public class FChannel:FObject,IFObject
    {
        public const string TABLE_NAME = "channel";

        public const int COL_IND_CHANNEL_NO = 0;
        /// <summary>
        /// Some pairs of constants name the same slot, so writing one changes the other: COL_IND_K
        /// and COL_IND_CHANNEL_NO, COL_IND_STATUS and COL_IND_TYPEID, and COL_IND_SELECTEDIMG and
        /// COL_IND_URLREFRESHINTV.
        /// </summary>
        public const int COL_IND_K=0;
        public const int COL_IND_TITLE=1;
        public const int COL_IND_NETCARD = 2;
        public const int COL_IND_IP = 3;
        public const int COL_IND_UNICAST = 4;
        public const int COL_IND_FILE = 5;
        public const int COL_IND_STATUS = 6;
        public const int COL_IND_TYPEID = 6;
        public const int COL_IND_VIDEO=7;
        public const int COL_IND_SELECTEDIMG = 8;
        public const int COL_IND_URLREFRESHINTV = 8;

        public const int COL_IND_IMAGE=9;

        public const int COL_IND_LAYOUT = 10;
        public const int COL_IND_RESOLUTION = 11;

        public static string[] ColumnName = new string[] {"channel_no"
            ,"title"
            ,"netcard","ip","unicast"
            ,"file","status"
            ,"video","selected_img","image"
            ,"layout","resolution"};

        public static readonly int NUM_COLS = ColumnName.Length;
        private string[] _data = new string[FChannel.NUM_COLS];

        /// <summary>
        /// Indexes outside 0 to 11 read as null, and writes to them are ignored.
        /// </summary>
        public string this[int col_index]
        {
            get
            {
                if (col_index >= 0 && col_index < FChannel.NUM_COLS)
                {
                    return _data[col_index];
                }
                return null;
            }
            set
            {
                if (col_index >= 0 && col_index < FChannel.NUM_COLS)
                {
                    _data[col_index] = value;
                }
            }
        }

        public FChannel()
        {
        }
        /// <summary>
        /// Copies as many columns as the row's table has; the indexer drops any beyond twelve.
        /// </summary>
        public FChannel(DataRow dr)
        {
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                this[i] = dr[i].ToString();
            }
        }

        /// <summary>
        /// The stored key is trimmed before the comparison, but k is not, so k must have no
        /// surrounding spaces. Returns null when there is no match or the table cannot be read.
        /// </summary>
        public static FChannel GetChannelByNo(string k)
        {
            DataTable dt = FObject.GetAllData(TABLE_NAME);
            if (dt == null) return null;
            foreach (DataRow dr in dt.Rows)
            {
                if (dr[COL_IND_K].ToString().Trim().Equals(k))
                {
                    return new FChannel(dr);
                }
            }
            return null;
        }
        /// <summary>
        /// The channel number is the file key, so adding a number that already exists overwrites
        /// that channel.
        /// </summary>
        public int Add()
        {
            string data = FormatRecord();
            return FObject.AddData(TABLE_NAME, data, this[COL_IND_K]);
        }
        public int Update()
        {
            return FObject.UpdateData(TABLE_NAME, FormatRecord(), this[COL_IND_K]);
        }
        /// <summary>
        /// Tab-joined fields in column order, the layout that GetAllData splits.
        /// </summary>
        public string FormatRecord()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < ColumnName.Length; i++)
            {
                sb.Append(this[i]);
                if (i != ColumnName.Length - 1)
                {
                    sb.Append("\t");
                }
            }
            return sb.ToString();
        }
    }
}
