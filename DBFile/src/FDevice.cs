/*
 * Maps the five-column device table to an object and keeps a process-wide cached copy of the whole
 * table for lookups by type, IP and MAC. The cache and the highest numeric id in it are built from
 * the files on the first lookup. Every cache access holds lock_alldev. Lookups copy the cache
 * under the lock and filter the copy without holding it. Add and Update write only the files;
 * AddToAllDevice and UpdateAllDevice change the cache.
 */
using System;
using System.Text;
using System.Data;
using System.Threading;

namespace DBFile
{
    public class FDevice : FObject, IFObject
    {
        public const string TABLE_NAME = "device";

        public const int COL_IND_ID = 0;
        public const int COL_IND_DEVICE_TYPE = 1;
        public const int COL_IND_IP = 2;
        public const int COL_IND_MAC = 3;
        public const int COL_IND_NAME = 4;

        public static string[] ColumnName = new string[] { "id", "device_type", "ip", "mac", "name"};
        public static readonly int NUM_COLS = ColumnName.Length;

        private string[] _data = new string[FDevice.NUM_COLS];
        /// <summary>
        /// Cached device table; null until the first lookup loads it.
        /// </summary>
        public static DataTable AllDevices = null;
        /// <summary>
        /// Guards AllDevices and max_seq_no in the cache methods.
        /// </summary>
        public static Mutex lock_alldev = new Mutex();
        /// <summary>
        /// Highest id in the cache, kept as decimal text.
        /// </summary>
        public static string max_seq_no = "0";

        public string this[int col_index]
        {
            get
            {
                if (col_index >= 0 && col_index < FDevice.NUM_COLS)
                {
                    return _data[col_index];
                }
                return null;
            }
            set
            {
                if (col_index >= 0 && col_index < FDevice.NUM_COLS)
                {
                    _data[col_index] = value;
                }
            }
        }
        public FDevice()
        {
        }
        public FDevice(DataRow dr)
        {
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                this[i] = dr[i].ToString();
            }
        }

        public static string GetAllDevMaxSeq()
        {
            return max_seq_no;
        }
        /// <summary>
        /// Scans the cache for the largest id; an empty table gives "0". Every id must parse as an
        /// int, or Convert.ToInt32 throws. The lookups in this class call it while they hold
        /// lock_alldev.
        /// </summary>
        public static void SetAllDevMaxSeq()
        {
            int n = 0;
            if (AllDevices == null) return;

            foreach (DataRow dr in AllDevices.Rows)
            {
                int id = Convert.ToInt32(dr[COL_IND_ID].ToString());
                if (id > n) n = id;
            }
            max_seq_no = string.Format("{0}", n);
        }

        /// <summary>
        /// Appends fd to the cache under a new id one above max_seq_no, for example "8" when it was
        /// "7". fd's own id field is not used.
        /// </summary>
        public static void AddToAllDevice(FDevice fd)
        {
            lock_alldev.WaitOne();
            try
            {
                // Not loaded yet: the next lookup reads the device table from the files.
                if (AllDevices == null) return;
                max_seq_no = string.Format("{0}", Convert.ToInt32(max_seq_no) + 1);

                DataRow dr = AllDevices.NewRow();

                dr[COL_IND_ID] = max_seq_no;
                dr[COL_IND_DEVICE_TYPE] = fd[FDevice.COL_IND_DEVICE_TYPE];
                dr[COL_IND_IP] = fd[FDevice.COL_IND_IP];
                dr[COL_IND_MAC] = fd[FDevice.COL_IND_MAC];
                dr[COL_IND_NAME] = fd[FDevice.COL_IND_NAME];

                AllDevices.Rows.Add(dr);
            }
            finally
            {
                lock_alldev.ReleaseMutex();
            }
        }
        /// <summary>
        /// Copies type, IP, MAC and name from fd onto the first cached row with the same id.
        /// Nothing changes when no row matches or the cache is not loaded.
        /// </summary>
        public static void UpdateAllDevice(FDevice fd)
        {
            lock_alldev.WaitOne();
            try
            {
                if (AllDevices == null) return;
                foreach (DataRow dr in AllDevices.Rows)
                {
                    if (dr[COL_IND_ID].ToString().Equals(fd[COL_IND_ID].ToString()))
                    {
                        dr[COL_IND_DEVICE_TYPE] = fd[COL_IND_DEVICE_TYPE];
                        dr[COL_IND_IP] = fd[COL_IND_IP];
                        dr[COL_IND_MAC] = fd[COL_IND_MAC];
                        dr[COL_IND_NAME] = fd[COL_IND_NAME];
                        break;
                    }
                }
            }
            finally
            {
                lock_alldev.ReleaseMutex();
            }
        }
        /// <summary>
        /// Loads the cache if needed and copies it under the lock. It then removes from the copy
        /// every row with a blank name or with a device type other than type_id. Returns null when
        /// the table cannot be built.
        /// </summary>
        public static DataTable GetDeviceListByTypeId(string type_id)
        {
            lock_alldev.WaitOne();
            DataTable dt;
            try
            {
                if (AllDevices == null)
                {
                    // If GetAllData returns null, the cache stays null, and the next lookup tries
                    // to load it again.
                    AllDevices = FObject.GetAllData(TABLE_NAME);
                    SetAllDevMaxSeq();
                }
                if (AllDevices == null)
                {
                    return null;
                }
                dt = AllDevices.Copy();
            }
            finally
            {
                lock_alldev.ReleaseMutex();
            }
            // Walking backwards keeps the indexes of rows not yet visited unchanged when a row is
            // deleted.
            for (int k = dt.Rows.Count - 1; k >= 0; k--)
            {
                DataRow dr = dt.Rows[k];
                if (dr[COL_IND_NAME].ToString().Trim().Equals(string.Empty))
                {
                    dr.Delete();
                    continue;
                }
                if (!dr[COL_IND_DEVICE_TYPE].ToString().Equals(type_id))
                {
                    dr.Delete();
                    continue;
                }
            }
            return dt;
        }
        /// <summary>
        /// Returns the first cached row whose IP equals ip exactly, or null when none does.
        /// </summary>
        public static FDevice GetDeviceByIP(string ip)
        {
            lock_alldev.WaitOne();
            DataTable dt;
            try
            {
                if (AllDevices == null)
                {
                    AllDevices = FObject.GetAllData(TABLE_NAME);
                    SetAllDevMaxSeq();
                }
                if (AllDevices == null)
                {
                    return null;
                }
                dt = AllDevices.Copy();
            }
            finally
            {
                lock_alldev.ReleaseMutex();
            }
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                if (dt.Rows[k][FDevice.COL_IND_IP].ToString().Equals(ip))
                {
                    return new FDevice(dt.Rows[k]);
                }
            }
            return null;
        }
        /// <summary>
        /// Works like GetDeviceByIP but matches the MAC column.
        /// </summary>
        public static FDevice GetDeviceByMAC(string mac)
        {
            lock_alldev.WaitOne();
            DataTable dt;
            try
            {
                if (AllDevices == null)
                {
                    AllDevices = FObject.GetAllData(TABLE_NAME);
                    SetAllDevMaxSeq();
                }
                if (AllDevices == null)
                {
                    return null;
                }
                dt = AllDevices.Copy();
            }
            finally
            {
                lock_alldev.ReleaseMutex();
            }
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                if (dt.Rows[k][FDevice.COL_IND_MAC].ToString().Equals(mac))
                {
                    return new FDevice(dt.Rows[k]);
                }
            }
            return null;
        }
        /// <summary>
        /// Reads one field straight from device_&lt;id&gt;.txt, without using the cache. A missing
        /// file gives an empty record, which splits into one field instead of five, so the result
        /// is empty. A column_id past the last column also gives empty. id must parse as an int.
        /// </summary>
        public static string GetDeviceDataById(string id, int column_id)
        {
            DBFile dbf = new DBFile(TABLE_NAME);
            string record = dbf.SelectById(Convert.ToInt32(id));
            string[] split_record = record.Split('\t');
            if (split_record.Length != ColumnName.Length) return string.Empty;
            if (column_id >= ColumnName.Length) return string.Empty;
            return split_record[column_id];
        }

        /// <summary>
        /// Writes device_&lt;new_id&gt;.txt; the cache is not updated here.
        /// </summary>
        public int Add(string new_id)
        {
            this[COL_IND_ID] = new_id;
            string data = FormatRecord();
            return FObject.AddData(TABLE_NAME, data, Convert.ToInt32(new_id));
        }
        public int Add()
        {
            DBFile dbf = new DBFile(TABLE_NAME);
            return Add(dbf.GetMaxId().ToString());
        }
        public int Update()
        {
            int k = 0;
            if (int.TryParse(this[COL_IND_ID], out k))
            {
                return FObject.UpdateData(TABLE_NAME, FormatRecord(), k);
            }
            return 0;
        }
        /// <summary>
        /// Tab-joined fields in column order.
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
