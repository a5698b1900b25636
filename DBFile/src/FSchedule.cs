/*
 * Maps the sixteen-column schedule table to an object and selects the schedules to run.
 * GetTodoScheuleList keeps the rows that are still due. GetEnabledScheduleList keeps those rows
 * plus rows whose action_datetime starts with "P", and drops rows marked disabled.
 * GetScheduleListByActionId narrows the due list to one action. Each call reads the table again
 * from the files through FObject.GetAllData and removes rows only from that fresh copy.
 */
using System;
using System.Text;
using System.Data;

namespace DBFile
{
    public class FSchedule : FObject, IFObject
    {
        public const string TABLE_NAME = "schedule";

        public const int COL_IND_ID = 0;
        public const int COL_IND_TITLE = 1;
        public const int COL_IND_ACTION_ID = 2;
        public const int COL_IND_RX_IPS=3;
        public const int COL_IND_GROUPS = 4;
        public const int COL_IND_ACTION_DATETIME=5;
        public const int COL_IND_PARAMETER = 6;
        public const int COL_IND_EXECUTED = 7;
        public const int COL_IND_ADDED_BY = 8;
        public const int COL_IND_CYCLE = 9;
        public const int COL_IND_EXECUTE_DATE = 10;
        public const int COL_IND_ACTION_TIMESPAN = 11;
        public const int COL_IND_CYCLE_PARAM = 12;
        public const int COL_IND_CYCLE_PARAM_2 = 13;
        public const int COL_IND_AUDIO_FILE = 14;
        public const int COL_IND_IMG_FILE = 15;

        public static string[] ColumnName = new string[] {
            "id","title","action_id","rx_ips"
            ,"groups","action_datetime","parameter"
            ,"executed","added_by"
            ,"cycle","execute_date","action_timespan"
            ,"cycle_param","cycle_param_2"
            ,"audio_file","img_file"
        };
        public static readonly int NUM_COLS = ColumnName.Length;
        private string[] _data = new string[FSchedule.NUM_COLS];

        public string this[int col_index]
        {
            get
            {
                if (col_index >= 0 && col_index < FSchedule.NUM_COLS)
                {
                    return _data[col_index];
                }
                return null;
            }
            set
            {
                if (col_index >= 0 && col_index < FSchedule.NUM_COLS)
                {
                    _data[col_index] = value;
                }
            }
        }
        public FSchedule()
        {
        }
        /// <summary>
        /// Copies as many columns as the row's table has; the indexer drops any beyond sixteen.
        /// </summary>
        public FSchedule(DataRow dr)
        {
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                this[i]=dr[i].ToString();
            }
        }

        /// <summary>
        /// Starts from the due list and keeps only rows whose action_id equals action_id exactly.
        /// </summary>
        public static DataTable GetScheduleListByActionId(string action_id)
        {
            DataTable dt = GetTodoScheuleList();
            if (dt == null) return null;
            for (int k = dt.Rows.Count - 1; k >= 0; k--)
            {
                DataRow dr = dt.Rows[k];
                if (!dr[COL_IND_ACTION_ID].ToString().Equals(action_id))
                {
                    dr.Delete();
                    continue;
                }
            }
            return dt;

        }

        //调度器
        public static DataTable GetEnabledScheduleList()
        {
            DataTable dt = FObject.GetAllData(TABLE_NAME);
            if (dt == null) return null;
            // Today's date as yyyy/MM/dd with zero padding; execute_date must use this form to
            // count as today.
            string current_date = String.Format("{0:d4}/{1:d2}/{2:d2}",
                 DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            bool not_executed = false;
            bool not_today = false;
            bool is_daily_or_weekly = false;
            bool is_plan = false;

            // A row is kept when cycle_param_2 is not "disabled" and the row is either due or has
            // an action_datetime starting with "P". For example, an executed row with a cycle
            // other than D or W is kept when its action_datetime starts with "P", and removed when
            // it does not.
            for (int k = dt.Rows.Count - 1; k >= 0; k--)
            {
                DataRow dr = dt.Rows[k];
                is_plan = dr[COL_IND_ACTION_DATETIME].ToString().StartsWith("P");
                not_executed = !dr[COL_IND_EXECUTED].ToString().Equals("Y");
                not_today = !dr[COL_IND_EXECUTE_DATE].ToString().Equals(current_date);
                string cycle = dr[COL_IND_CYCLE].ToString();
                is_daily_or_weekly = (cycle.Equals("D") || cycle.Equals("W"));
                if (dr[COL_IND_CYCLE_PARAM_2].ToString().Equals("disabled"))
                {
                    dr.Delete();
                    continue;
                }
                // Due means not executed, or a D or W cycle whose execute_date is not today.
                if (not_executed || (not_today && is_daily_or_weekly))
                {
                    continue;
                }
                if (!is_plan)
                    dr.Delete();
            }
            return dt;
        }
        /// <summary>
        /// Keeps a row when executed is anything other than "Y", or when its cycle is D or W and
        /// execute_date differs from today; all other rows are removed. For example, an executed D
        /// row whose execute_date is today is dropped, while the same row with an earlier
        /// execute_date stays.
        /// </summary>
        public static DataTable GetTodoScheuleList()
        {
            string current_date = String.Format("{0:d4}/{1:d2}/{2:d2}",
                DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            DataTable dt = FObject.GetAllData(TABLE_NAME);
            if (dt == null) return null;
            bool not_executed = false;
            bool not_today = false;
            bool is_daily_or_weekly = false;
            for (int k = dt.Rows.Count - 1; k >= 0; k--)
            {
                DataRow dr = dt.Rows[k];
                not_executed = !dr[COL_IND_EXECUTED].ToString().Equals("Y");
                not_today = !dr[COL_IND_EXECUTE_DATE].ToString().Equals(current_date);
                string cycle = dr[COL_IND_CYCLE].ToString();
                is_daily_or_weekly = (cycle.Equals("W") || cycle.Equals("D"));
                if (not_executed || (not_today && is_daily_or_weekly))
                {
                    continue;
                }
                dr.Delete();
            }
            return dt;
        }

        public static FSchedule GetScheduleById(string id)
        {
            DataRow dr = GetScheduleDRById(id);
            if (dr != null)
            {
                return new FSchedule(dr);
            }
            return null;
        }

        /// <summary>
        /// Returns the first row whose id text equals id, or null when none does or the table
        /// cannot be read. The row belongs to a freshly built table, so changing it does not change
        /// the file.
        /// </summary>
        public static DataRow GetScheduleDRById(string id)
        {
            DataTable dt = FObject.GetAllData(TABLE_NAME);
            if (dt == null) return null;
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                if (dt.Rows[k][COL_IND_ID].ToString().Equals(id))
                {
                    return dt.Rows[k];
                }
            }
            return null;
        }
        /// <summary>
        /// new_id must parse as an int; the record goes to schedule_&lt;new_id&gt;.txt.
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
        /// <summary>
        /// Returns 0 when the id is not numeric; otherwise it overwrites schedule_&lt;id&gt;.txt.
        /// </summary>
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
        /// Joins all sixteen fields with tabs; a null field leaves an empty column between tabs.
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
