/*
 * Stores key/value pairs as the two-column htable table, with one file htable_<k>.txt per key.
 * GetValueByKey reads all pairs back through FObject.GetAllData and returns the value of the first
 * key that matches after trimming. Add and Update both overwrite the file for the current key.
 */
using System;
using System.Text;
using System.Data;

namespace DBFile
{
    public class FHTable:FObject,IFObject
    {
        public const string TABLE_NAME = "htable";

        public const int COL_IND_K=0;
        public const int COL_IND_V=1;

        public static string[] ColumnName = new string[] {"k","v"};
        public static readonly int NUM_COLS = ColumnName.Length;
        private string[] _data = new string[FHTable.NUM_COLS];

        public string this[int col_index]
        {
            get
            {
                if (col_index >= 0 && col_index < FHTable.NUM_COLS)
                {
                    return _data[col_index];
                }
                return null;
            }
            set
            {
                if (col_index >= 0 && col_index < FHTable.NUM_COLS)
                {
                    _data[col_index] = value;
                }
            }
        }

        public FHTable()
        {
        }
        public FHTable(DataRow dr)
        {
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                this[i] = dr[i].ToString();
            }
        }

        /// <summary>
        /// Returns null both when the key is absent and when the table cannot be read. Values come
        /// back trimmed by GetAllData, so a stored " on " reads as "on".
        /// </summary>
        public static string GetValueByKey(string k)
        {
            DataTable dt = FObject.GetAllData(TABLE_NAME);
            if (dt == null) return null;
            foreach (DataRow dr in dt.Rows)
            {
                if (dr[COL_IND_K].ToString().Trim().Equals(k))
                {
                    return dr[COL_IND_V].ToString();
                }
            }
            return null;
        }
        /// <summary>
        /// Keys need not be numeric; GetMaxId skips such file names.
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
        /// Tab-joined key and value; a value that contains a tab makes the record unreadable by
        /// GetAllData.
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
