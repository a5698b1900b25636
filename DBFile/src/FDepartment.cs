/*
 * Maps the two columns of the department table, id and name, to an object stored as
 * department_<id>.txt with a numeric id. Lookups read the whole table through FObject.GetAllData
 * and scan it. Add takes the next id from the file names, and Update overwrites the file named by
 * the current id.
 */
using System;
using System.Text;
using System.Data;

namespace DBFile
{
    public class FDepartment : FObject, IFObject
    {
        public const string TABLE_NAME = "department";

        public const int COL_IND_ID = 0;
        public const int COL_IND_NAME = 1;

        public static string[] ColumnName = new string[] {"id", "name"};
        
        public static readonly int NUM_COLS = ColumnName.Length;

        private string id;
        private string name;

        /// <summary>
        /// Index 0 is id and 1 is name; any other index reads as null, and writes to it are
        /// ignored.
        /// </summary>
        public string this[int col_index]
        {
            get
            {
                switch (col_index)
                {
                    case COL_IND_ID: return id;
                    case COL_IND_NAME: return name;
                }
                return null;
            }
            set
            {
                switch (col_index)
                {
                    case COL_IND_ID: id = value; break;
                    case COL_IND_NAME: name = value; break;
                }
            }
        }

        public FDepartment()
        {
        }

        public FDepartment(DataRow dr)
        {
            this[COL_IND_ID] = dr[COL_IND_ID].ToString();
            this[COL_IND_NAME] = dr[COL_IND_NAME].ToString();
        }

        /// <summary>
        /// Exact match on the id text, and the first row wins. Returns null when there is no match
        /// or the table cannot be built.
        /// </summary>
        public static FDepartment GetDepartmentById(string id)
        {
            DataTable dt = FObject.GetAllData(TABLE_NAME);
            if (dt == null) return null;
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                if (dt.Rows[k][COL_IND_ID].ToString().Equals(id))
                {
                    return new FDepartment(dt.Rows[k]);
                }
            }
            return null;
        }

        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// new_id must parse as an int, or FormatException is thrown; the record goes to
        /// department_&lt;new_id&gt;.txt.
        /// </summary>
        public int Add(string new_id)
        {
            this[COL_IND_ID] = new_id;
            string data = FormatRecord();
            return FObject.AddData(TABLE_NAME, data, Convert.ToInt32(new_id));
        }
        /// <summary>
        /// The id comes from GetMaxId, for example 1 when no department files exist.
        /// </summary>
        public int Add()
        {
            DBFile dbf = new DBFile(TABLE_NAME);
            return Add(dbf.GetMaxId().ToString());
        }
        /// <summary>
        /// Returns 0 when the id is not an integer, otherwise the result of UpdateData.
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
        /// Joins the fields with tabs; id "5" with a null name gives "5\t".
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
