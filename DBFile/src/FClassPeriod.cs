/*
 * Maps one class-period record (ID, name, start time, end time) between a DataRow, four string
 * fields and a tab-separated line stored in the "classperiod" table. The column-index indexer is
 * the one path that the DataRow constructor, FormatRecord and GetFClassPeriodById use to reach the
 * fields, so the COL_IND_* constants, the ColumnName order and the indexer switch must agree. Add
 * and Update turn the current fields into a line with FormatRecord and pass it to the inherited
 * AddData or UpdateData, keyed by the numeric ID.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBFile
{
    // 讲课时间段
    public class FClassPeriod : FObject, IFObject
    {
        #region Ins

        public FClassPeriod()
        {

        }

        /// <summary>
        /// Reads the row by position, not by name, so the row's first four columns must come in id,
        /// name, stime, etime order; every value goes through ToString, so a DBNull value becomes
        /// an empty string.
        /// </summary>
        public FClassPeriod(DataRow dr)
        {
            this[COL_IND_ID] = dr[COL_IND_ID].ToString();
            this[COL_IND_NAME] = dr[COL_IND_NAME].ToString();
            this[COL_IND_STIME] = dr[COL_IND_STIME].ToString();
            this[COL_IND_ETIME] = dr[COL_IND_ETIME].ToString();
        }

        #endregion

        #region Public Property

        public string ID { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string STime { get { return stime; } set { stime = value; } }
        public string ETime { get { return etime; } set { etime = value; } }

        // 按列序号读写
        public string this[int col_index]
        {
            // An index outside 0 to 3 reads as null instead of throwing, which keeps loops over
            // ColumnName free of range checks.
            get
            {
                switch (col_index)
                {
                    case COL_IND_ID:
                        return id;
                    case COL_IND_NAME:
                        return name;
                    case COL_IND_STIME:
                        return stime;
                    case COL_IND_ETIME:
                        return etime;
                    default:
                        return null;
                }
            }
            set
            {
                // An index outside 0 to 3 matches no case, so the write is dropped without an
                // error.
                switch (col_index)
                {
                    case COL_IND_ID:
                        id = value;
                        break;
                    case COL_IND_NAME:
                        name = value;
                        break;
                    case COL_IND_STIME:
                        stime = value;
                        break;
                    case COL_IND_ETIME:
                        etime = value;
                        break;
                }
            }
        }

        #endregion

        #region IMultiPublish 成员

        /// <summary>
        /// 格式化发布信息，以TAB分开
        /// </summary>
        public string FormatRecord()
        {
            // Joins the columns in ColumnName order with a tab between each pair and none at the
            // end; ID 3, name Morning, 08:00 and 09:40 give 3\tMorning\t08:00\t09:40, and a null
            // field adds nothing, leaving two tabs side by side.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < ColumnName.Length; i++)
            {
                sb.Append(this[i]);
                if (i != (ColumnName.Length - 1))
                {
                    sb.Append("\t");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 根据ID增加一条记录，是指定ID
        /// </summary>
        public int Add(string new_id)
        {
            // The ID is stored on this object before formatting so that it becomes the first
            // field; a non-numeric new_id makes Convert.ToInt32 throw after this assignment has
            // already happened.
            this[COL_IND_ID] = new_id;
            string ret = FormatRecord();
            return AddData(TABLE_NAME, ret, Convert.ToInt32(new_id));
        }

        public int Add()
        {
            // The ID passed on is the value GetMaxId returns for this table, converted to text.
            DBFile file_obj = new DBFile(TABLE_NAME);
            return Add(file_obj.GetMaxId().ToString());
        }

        // 返回增加后自动产生的ID
        public string AddEx()
        {
            DBFile file_obj = new DBFile(TABLE_NAME);
            // Works like Add() but returns the chosen ID to the caller; the int result of Add is
            // discarded.
            string new_id = file_obj.GetMaxId().ToString();
            Add(new_id);
            return new_id;
        }

        /// <summary>
        /// 修改
        /// </summary>
        public int Update()
        {
            int id = 0;
            // When the stored ID is null or not an integer, nothing is written and 0 is returned.
            if (Int32.TryParse(this[COL_IND_ID], out id))
            {
                return UpdateData(TABLE_NAME, FormatRecord(), id);
            }
            else
                return 0;
        }

        // 根据ID取得一条记录
        public static FClassPeriod GetFClassPeriodById(string id)
        {
            // Returns null when no row has that id; otherwise the columns are copied by position
            // through the indexer.
            DataRow dr = GetDataByKey(TABLE_NAME, "id", id);
            if (dr == null)
                return null;

            FClassPeriod period = new FClassPeriod();
            for (int i = 0; i < ColumnName.Length; i++)
            {
                period[i] = dr[i].ToString();
            }
            return period;
        }

        #endregion

        #region ins

        string id,      //  ID唯一标识，从1开始递增
            name,       // 时间段名称（唯一）
            stime,      // 起始时间
            etime;      // 终止时间

        #endregion

        #region Constant

        public const string TABLE_NAME = "classperiod";

        /// <summary>
        /// Each index is the position of the matching name in ColumnName and of the field in every
        /// tab-separated record.
        /// </summary>
        public const int COL_IND_ID = 0,
            COL_IND_NAME = 1,
            COL_IND_STIME = 2,
            COL_IND_ETIME = 3;

        // 列名
        public static string[] ColumnName = new string[]{"id",
"name",
"stime",
"etime",
       };

        //  必须和上面的字段名称对应
        public static readonly int NUM_COLS = ColumnName.Length;

        #endregion
    }
}
