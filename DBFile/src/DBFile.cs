/*
 * Stores each record of a table as one UTF-8 text file named <table>_<key>.txt in a single
 * process-wide directory, and rebuilds tables from those files as DataTables of strings. DBFile
 * does the file work for one table name: it lists, reads, writes and deletes record files, and
 * most of these steps run under one static mutex. FObject wraps DBFile in static helpers. Most of
 * them first check that the directory is set, then split each file's text on tabs into a row whose
 * columns come from the record class that owns the table name. SetDBDir must be called before
 * reading or writing, or most FObject helpers return 0 or null.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.IO;
using System.Threading;
using System.Net.Sockets;

namespace DBFile
{
    public class DBFile
    {
        /// <summary>
        /// Unnamed mutex shared by every DBFile instance in the process, used to serialize reads
        /// and writes of record files. A .NET Mutex can be taken again by the thread that already
        /// owns it, which Addnew(string) relies on. Each WaitOne must be matched by exactly one
        /// ReleaseMutex.
        /// </summary>
        public static Mutex dbfile_lock = new Mutex();
        /// <summary>
        /// Directory that holds the files of every table; it is static, so one setting serves all
        /// instances.
        /// </summary>
        private static string DB_Dir = string.Empty;
        private string _tablename="";

        public static void ToLog(string msg)
        {
        }

        /// <summary>
        /// Returns false until SetDBDir has stored a non-empty directory. The FObject add, update
        /// and read helpers and CheckLogin test this before they touch any file.
        /// </summary>
        public static bool CheckDBDir()
        {
            if (GetDBDir().Equals(string.Empty))
            {
                return false;
            }
            return true;
        }
        public static string GetDBDir()
        {
            return DB_Dir;
        }
        public static void SetDBDir(string dir)
        {
            DB_Dir = dir;
        }
        public DBFile()
        { 
        }
        public DBFile(string tablename)
        {
            _tablename = tablename;
        }
        public string TableName
        {
            get
            {
                return _tablename;
            }
            set
            {
                _tablename = value;
            }
        }

        /// <summary>
        /// Lists every file of this table by the pattern &lt;table&gt;_*.txt, for example
        /// account_1.txt for the table account. The order is whatever Directory.GetFiles returns.
        /// </summary>
        private string[] GetFiles()
        {
            return Directory.GetFiles(DB_Dir, _tablename + "_*.txt");
        }
        /// <summary>
        /// Returns the full text of each record file as one string, including the line ending
        /// written by WriteLine, so callers must split and trim it. If an exception occurs while
        /// reading, the loop ends and the entries read so far are returned.
        /// </summary>
        public ArrayList SelectAll()
        {
            ArrayList al = new ArrayList();
            string[] files=GetFiles();
            dbfile_lock.WaitOne();
            try
            {
                for (int i = 0; i < files.Length; i++)
                {
                    using (StreamReader sr = new StreamReader(files[i], System.Text.Encoding.UTF8))
                    {
                        string line = sr.ReadToEnd();
                        al.Add(line);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            { 
                dbfile_lock.ReleaseMutex();
            }

            return al;
        }
        /// <summary>
        /// Derives the next free numeric id from the file names. It strips &lt;table&gt;_ from each
        /// name, parses the rest and skips names that are not integers. With account_1, account_3
        /// and account_x the maximum is 3, so it returns 4. With no files it returns 1. Because
        /// max_id starts at 1, a table that holds only non-numeric keys still returns 2.
        /// </summary>
        public int GetMaxId()
        {
            string[] files= GetFiles();
            if (files.Length == 0) return 1;
            int max_id = 1;
            int file_id = 0;
            for (int i = 0; i < files.Length; i++)
            {
                string filename = Path.GetFileNameWithoutExtension(files[i]);
                filename = filename.Replace(_tablename + "_", string.Empty);
                if (int.TryParse(filename, out file_id))
                {
                    if (file_id > max_id)
                        max_id = file_id;
                }
            }
            return max_id+1;
        }

        // when modifying, file name should be the same as id value in the file
        private int AddnewOrUpdate(string data, int id)
        {
            return AddnewOrUpdate(data, id.ToString());
        }
        /// <summary>
        /// Writes data as the whole content of &lt;table&gt;_&lt;id&gt;.txt, creating the file or
        /// overwriting it (append is false), so adding and updating are the same operation. Always
        /// returns 1; an I/O exception propagates after the mutex is released.
        /// </summary>
        private int AddnewOrUpdate(string data,string id)
        {
            dbfile_lock.WaitOne();
            try
            {
                string fn = Path.Combine(DB_Dir, _tablename + "_" + id + ".txt");
                using (StreamWriter sw = new StreamWriter(fn, false, System.Text.Encoding.UTF8))
                {
                    sw.WriteLine(data);
                }
            }
            finally
            {
                dbfile_lock.ReleaseMutex();
            }
            return 1;
        }
        /// <summary>
        /// Creates or overwrites the file for the given key, so an existing record under that key
        /// is replaced.
        /// </summary>
        public int Addnew(string data,int new_id)
        {
            AddnewOrUpdate(data, new_id);
            return 1;
        }
        public int Addnew(string data,string k)
        {
            AddnewOrUpdate(data, k);
            return 1;
        }
        public int Addnew(string data)
        {
            // GetMaxId already gives the next free id; the lock keeps two adders off the same id.
            dbfile_lock.WaitOne();
            try
            {
                // Addnew below calls WaitOne again on this thread. That does not block, because
                // this thread already owns the mutex, so choosing the id and writing the file
                // happen with no other thread in between.
                int max_id = GetMaxId();
                return Addnew(data, max_id);
            }
            finally
            {
                dbfile_lock.ReleaseMutex();
            }
        }
        public int Update(string data, int id)
        {
            return AddnewOrUpdate(data,id);
        }
        public int Update(string data, string k)
        {
            return AddnewOrUpdate(data, k);
        }
        /// <summary>
        /// Removes the record file for id if it exists and returns 1 either way, so the result does
        /// not show whether a record was there.
        /// </summary>
        public int Delete(int id)
        {
            string fn = Path.Combine(DB_Dir, _tablename + "_" + id + ".txt");
            if (File.Exists(fn))
            { 
                File.Delete(fn);
            }
            return 1;
        }
        /// <summary>
        /// Returns the record text without its trailing CR/LF, which WriteLine in AddnewOrUpdate
        /// added, or an empty string when there is no file for id.
        /// </summary>
        public string SelectById(int id)
        {
            dbfile_lock.WaitOne();
            string fn = Path.Combine(DB_Dir, _tablename + "_" + id + ".txt");
            string ret_data = string.Empty;
            try
            {
                if (File.Exists(fn))
                {
                    using (StreamReader sr = new StreamReader(fn, System.Text.Encoding.UTF8))
                    {
                        ret_data = sr.ReadToEnd().TrimEnd('\r', '\n');
                    }
                }
            }
            finally
            {
                dbfile_lock.ReleaseMutex();
            }
            return ret_data;
        }
    }



    /// <summary>
    /// Static helpers at table level, each building a DBFile for the table name and passing on its
    /// result; also the base class of the record types.
    /// </summary>
    public class FObject
    {
        public FObject()
        { 
        }
        public static int Delete(string table_name, int id)
        {
            DBFile dbf = new DBFile(table_name);
            return dbf.Delete(id);
        }
        public static int AddData(string tablename, string rec, int new_id)
        {
            return AddData(tablename, rec, new_id.ToString());
        }
        /// <summary>
        /// Returns 0 when the directory is not set, otherwise 1 from Addnew. The key becomes part
        /// of the file name, so it must be valid in a file name.
        /// </summary>
        public static int AddData(string tablename, string rec, string k)
        {
            if (!DBFile.CheckDBDir()) return 0;
            DBFile dbf = new DBFile(tablename);
            return dbf.Addnew(rec, k);
        }
        /// <summary>
        /// Stores rec under the next numeric id from GetMaxId. rec itself is written unchanged, so
        /// an id field inside it is not set to that id.
        /// </summary>
        public static int AddData(string tablename, string rec)
        {
            if (!DBFile.CheckDBDir()) return 0;
            DBFile dbf = new DBFile(tablename);
            return dbf.Addnew(rec);
        }
        public static int UpdateData(string tablename, string rec, int id)
        {
            return UpdateData(tablename, rec, id.ToString());
        }
        public static int UpdateData(string tablename, string rec, string k)
        {
            if (!DBFile.CheckDBDir()) return 0;
            DBFile dbf = new DBFile(tablename);
            return dbf.Update(rec, k);
        }

        /// <summary>
        /// 根据键名和键值，查询相对应的数据行
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <param name="key_name">键名</param>
        /// <param name="key_value">键值</param>
        public static DataRow GetDataByKey(string tablename,string key_name,string key_value)
        {
            // key_name must be a column of the table, or the DataRow indexer throws. Rows are
            // scanned in file order and the first exact, case-sensitive match wins. Returns null
            // for an unrecognized table, a failed column check or no match.
            DataTable dt = GetAllData(tablename);
            if (dt == null) return null;
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                if (dt.Rows[k][key_name].ToString().Equals(key_value))
                {
                    return dt.Rows[k];
                }
            }
            return null;
        }


        //从文件中读取数据直接生成对象，不计自己缓冲
        public static DataTable GetAllData(string tablename, string[] column_name)
        {
            // Every column is typed as string. The first record sets the expected field count: if
            // it differs from column_name.Length the whole call returns null, and later records
            // with a different count are skipped.
            if (!DBFile.CheckDBDir()) return null;
            DBFile.ToLog(tablename + ": GetAllData starts");
            DBFile dbf = new DBFile(tablename);
            ArrayList al = dbf.SelectAll();

            DataTable dt = new DataTable();

            string line;
            string[] split_line;
            int num_cols;
            for (int i = 0; i < column_name.Length; i++)
            {
                dt.Columns.Add(column_name[i], Type.GetType("System.String"));
            }
            // With no files the result is an empty table that still has all its columns, rather
            // than null.
            if(al.Count<=0)
            {
                DBFile.ToLog(tablename + ": row count <= 0");
                return dt;
            }

            line = al[0].ToString();
            split_line = line.Split('\t');
            num_cols = split_line.Length;
            if (num_cols != column_name.Length)
            {
                DBFile.ToLog(tablename + ": num_cols invalid:" + num_cols.ToString()+", "+ column_name.Length.ToString());
                return null;
            }
            for (int ir = 0; ir < al.Count; ir++)
            {
                DataRow dr = dt.NewRow();
                line = al[ir].ToString();
                split_line = line.Split('\t');
                int len = split_line.Length;
                if (len != num_cols)
                { 
                    continue;
                }
                for (int ic = 0; ic < num_cols; ic++)
                {
                    // Trim removes the line ending left on the last field and any spaces around
                    // every field. For example, "3\tbob\r\n" gives "3" and "bob".
                    dr[ic] = split_line[ic].Trim();
                }
                dt.Rows.Add(dr);
            }
            DBFile.ToLog(tablename + ": GetAllData ends");
            return dt;
        }

        //根据表名，直接从文件中取得数据表
        public static DataTable GetAllData(string tablename)
        {
            // Maps a table name to the column list of its record class. A name that matches none
            // of them returns null, and the lookups treat that as no data.
            if (tablename.Equals(FAccount.TABLE_NAME))
            {
                return GetAllData(tablename, FAccount.ColumnName);
            }
            else if (tablename.Equals(FDepartment.TABLE_NAME))
            {
                return GetAllData(tablename, FDepartment.ColumnName);
            }
            else if (tablename.Equals(FSchedule.TABLE_NAME))
            {
                return GetAllData(tablename, FSchedule.ColumnName);
            }
            else if (tablename.Equals(FDevice.TABLE_NAME))
            {
                return GetAllData(tablename, FDevice.ColumnName);
            }
            else if (tablename.Equals(FHTable.TABLE_NAME))
            {
                return GetAllData(tablename, FHTable.ColumnName);
            }
            else if (tablename.Equals(FChannel.TABLE_NAME))
            {
                return GetAllData(tablename, FChannel.ColumnName);
            }
            else if (tablename.Equals(FTemplate.TABLE_NAME))
            {
                return GetAllData(tablename, FTemplate.ColumnName);
            }
            else if (tablename.Equals(FMode.TABLE_NAME))
            {
                return GetAllData(tablename, FMode.ColumnName);
            }
            else if (tablename.Equals(FClassPeriod.TABLE_NAME))
            {
                return GetAllData(tablename, FClassPeriod.ColumnName);
            }
            return null;
        }

        /// <summary>
        /// Builds a string table from a list of FAccount objects. It takes the columns from
        /// FAccount only when the first item is an FAccount; otherwise the table has no columns.
        /// Items that are not FAccount are skipped.
        /// </summary>
        public static DataTable ToDataTable(ArrayList alFObject)
        {
            DataTable dt = new DataTable();
            if (alFObject.Count <= 0) return dt;
            FObject fo = (FObject)alFObject[0];
            int num_cols = 0;
            string[] column_name = new string[0];
            if (fo is FAccount)
            {
                num_cols = FAccount.NUM_COLS;
                column_name = new string[num_cols];
                Array.Copy(FAccount.ColumnName, column_name, num_cols);
            }
            
            for (int i = 0; i < num_cols; i++)
            {
                dt.Columns.Add(column_name[i], Type.GetType("System.String"));
            }
            for (int it = 0; it < alFObject.Count; it++)
            {
                if (!(alFObject[it] is FAccount))
                    continue;
                FAccount fa = (FAccount)alFObject[it];
                DataRow dr = dt.NewRow();
                for (int i = 0; i < num_cols; i++)
                {
                    // A null field becomes DBNull in the row.
                    dr[i] = (object)fa[i] ?? DBNull.Value;
                }
                dt.Rows.Add(dr);

            }

            return dt;
        }
    }
}
