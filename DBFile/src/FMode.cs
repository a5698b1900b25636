/*
 * Holds one "mode" table record as six strings in a positional array and moves it between
 * DataRows, tab-separated record lines and the inherited AddData and UpdateData calls. The
 * bounds-checked indexer is the only access to the array, used by both constructors, FormatRecord
 * and GetModeById. GetModeDataById reads a single column straight from the DBFile line, while
 * GetModeById builds a whole FMode from the DataRow that GetDataByKey returns.
 */
using System.Text;
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace DBFile
{
    public class FMode : FObject, IFObject
    {

        #region 构造函数

        public FMode()
        {
        }

        /// <summary>
        /// Copies as many columns as the row has; the indexer drops any past the sixth, and missing
        /// ones stay null.
        /// </summary>
        public FMode(DataRow dr)
        {
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                this[i] = dr[i].ToString();
            }
        }

        #endregion

        public const string TABLE_NAME = "mode";

        /// <summary>
        /// Positions of each column in ColumnName, in the backing array and in the tab-separated
        /// line.
        /// </summary>
        public const int COL_IND_ID = 0,
            COL_IND_MODE_NAME = 1,
            COL_IND_TX_IP = 2,
            COL_IND_GROUP_TABLE = 3,
            COL_IND_FUNCTIONS = 4,
            COL_IND_STATUS = 5;

        //  定义列头
        public static string[] ColumnName = new string[]{"id",
"mode_name",
"tx_ip",
"group_table",
"functions",
"status"
};

        //  必须和上面的字段名称对应
        public static readonly int NUM_COLS = ColumnName.Length;

        public string this[int col_index]
        {
            // 读取
            get
            {
                // An index outside 0 to NUM_COLS-1 reads as null and, in the setter, is ignored.
                if (col_index >= 0 && col_index < NUM_COLS)
                {
                    return _data[col_index];
                }
                return null;
            }

            // 设置
            set
            {
                if (col_index >= 0 && col_index < NUM_COLS)
                {
                    _data[col_index] = value;
                }
            }
        }

        // 各列的数据
        private string[] _data = new string[FMode.NUM_COLS];

        public static string GetModeDataById(string id, int column_id)
        {
            DBFile file_obj = new DBFile(TABLE_NAME);
            string row_str = file_obj.SelectById(Convert.ToInt32(id));

            // The line must split into exactly six fields; a six-field line with column_id 2
            // returns the third field, while any other field count or a column_id of 6 or more
            // yields an empty string.
            string[] arr_items = row_str.Split('\t');

            if (arr_items.Length != ColumnName.Length)
                return string.Empty;

            if (column_id >= ColumnName.Length)
                return string.Empty;

            return arr_items[column_id];
        }

        public static FMode GetModeById(string id)
        {
            // Returns null when no row matches; otherwise the columns are copied by position, so
            // the table has to keep ColumnName order.
            DataRow dr = FObject.GetDataByKey(TABLE_NAME, "id", id);
            if (dr == null)
                return null;

            FMode mode = new FMode();
            for (int i = 0; i < ColumnName.Length; i++)
            {
                mode[i] = dr[i].ToString();
            }
            return mode;
        }

        #region IMultiPublish 成员
        /// <summary>
        /// 根据ID增加一条记录，是指定ID
        /// </summary>
        public int Add(string new_id)
        {
            this[COL_IND_ID] = new_id;
            string ret = FormatRecord();
            return AddData(TABLE_NAME, ret, Convert.ToInt32(new_id));
        }

        /// <summary>
        /// 增加一条记录，用最大的ID+1
        /// </summary>
        public int Add()
        {
            // The value from GetMaxId becomes the new record's ID.
            DBFile file_obj = new DBFile(TABLE_NAME);
            return Add(file_obj.GetMaxId().ToString());
        }

        /// <summary>
        /// 修改
        /// </summary>
        public int Update()
        {
            int id = 0;
            // Nothing is written and 0 is returned when the ID field is null or not an integer.
            if (Int32.TryParse(this[COL_IND_ID], out id))
            {
                return UpdateData(TABLE_NAME, FormatRecord(), id);
            }
            else
                return 0;
        }

        /// <summary>
        /// 格式化发布信息，以TAB分开
        /// </summary>
        public string FormatRecord()
        {
            // Fields are joined in ColumnName order with tabs only between them, so six columns
            // give five tabs; a null field adds nothing.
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

        #endregion
    }
}
