/*
 * Represents one record of the "template" table (name, row-by-column size, tiling mode, hotkey),
 * stored as a tab-separated line. The DataRow constructor, FormatRecord and GetFTemplateById all
 * go through the column-index indexer, so the COL_IND_* constants, the ColumnName order and the
 * indexer switch have to stay in step. New records take their ID from DBFile.GetMaxId and are
 * written by the inherited AddData, and Update rewrites the record whose numeric ID the object
 * holds.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBFile
{
    public class FTemplate : FObject, IFObject
    {
        #region ins

        public FTemplate()
        {

        }

        /// <summary>
        /// Reads by position, so the row's columns must come in id, name, wxh, tiles, hotkey order;
        /// wxh is index 2 and tiles index 3, which is not the order of the public properties.
        /// </summary>
        public FTemplate(DataRow dr)
        {
            this[COL_IND_ID] = dr[COL_IND_ID].ToString();
            this[COL_IND_NAME] = dr[COL_IND_NAME].ToString();
            this[COL_IND_TILES] = dr[COL_IND_TILES].ToString();
            this[COL_IND_WXH] = dr[COL_IND_WXH].ToString();
            this[COL_IND_HOTKEY] = dr[COL_IND_HOTKEY].ToString();
        }

        #endregion

        #region Public Property

        public string ID { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string WXH { get { return wxh; } set { wxh = value; } }
        public string Tiles { get { return tiles; } set { tiles = value; } }
        public string Hotkey { get { return hotkey; } set { hotkey = value; } }

        // 按列序号读写
        public string this[int col_index]
        {
            get
            {
                // Any index other than 0 to 4 returns null, and the setter below ignores such
                // indexes.
                switch (col_index)
                {
                    case COL_IND_ID:
                        return id;
                    case COL_IND_NAME:
                        return name;
                    case COL_IND_WXH:
                        return wxh;
                    case COL_IND_TILES:
                        return tiles;
                    case COL_IND_HOTKEY:
                        return hotkey;
                    default:
                        return null;
                }
            }
            set
            {
                switch (col_index)
                {
                    case COL_IND_ID:
                        id = value;
                        break;
                    case COL_IND_NAME:
                        name = value;
                        break;
                    case COL_IND_WXH:
                        wxh = value;
                        break;
                    case COL_IND_TILES:
                        tiles = value;
                        break;
                    case COL_IND_HOTKEY:
                        hotkey = value;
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
            // For ID 1, name Quad, wxh 2*2, tiles 0 and an empty hotkey the result is
            // 1\tQuad\t2*2\t0\t; the trailing tab is the separator before the empty last field,
            // not one added at the end.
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
            // The ID is assigned before formatting so that it appears as the first field; a
            // non-numeric new_id throws in Convert.ToInt32 after this assignment.
            this[COL_IND_ID] = new_id;
            string ret = FormatRecord();
            return AddData(TABLE_NAME, ret, Convert.ToInt32(new_id));
        }

        public int Add()
        {
            // Uses the same ID source as AddEx but returns the result of AddData instead of the
            // ID.
            DBFile file_obj = new DBFile(TABLE_NAME);
            return Add(file_obj.GetMaxId().ToString());
        }

        // 返回增加后自动产生的ID
        public string AddEx()
        {
            DBFile file_obj = new DBFile(TABLE_NAME);
            // The ID from GetMaxId is returned to the caller, while the int result of Add is not
            // passed back.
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
            // Returns 0 without writing when the ID field does not parse as an integer.
            if (Int32.TryParse(this[COL_IND_ID], out id))
            {
                return UpdateData(TABLE_NAME, FormatRecord(), id);
            }
            else
                return 0;
        }

        // 根据ID取得一条记录
        public static FTemplate GetFTemplateById(string id)
        {
            // Returns null when GetDataByKey finds no row with that id; otherwise the columns are
            // copied by position.
            DataRow dr = GetDataByKey(TABLE_NAME, "id", id);
            if (dr == null)
                return null;

            FTemplate template = new FTemplate();
            for (int i = 0; i < ColumnName.Length; i++)
            {
                template[i] = dr[i].ToString();
            }
            return template;
        }

        #endregion

        #region ins

        string id,      //  ID号。唯一标识，从1开始递增
            name,       //  模板名称（唯一）
            wxh,        //  模板行列数，用'*'连接，如5*5
            tiles,      //  组合方式：0 图象组合；1 视频组合；2 自由组合；
            hotkey;     //  快捷键

        #endregion

        #region Constant

        public const string TABLE_NAME = "template";

        /// <summary>
        /// These positions index ColumnName, the indexer and each tab-separated field, so changing
        /// one means changing the others.
        /// </summary>
        public const int COL_IND_ID = 0,
            COL_IND_NAME = 1,
            COL_IND_WXH = 2,
            COL_IND_TILES = 3,
            COL_IND_HOTKEY = 4;

        public static string[] ColumnName = new string[]{"id",
"name",
"wxh",
"tiles",
"hotkey"
       };

        //  必须和上面的字段名称对应
        public static readonly int NUM_COLS = ColumnName.Length;

        #endregion
    }
}
