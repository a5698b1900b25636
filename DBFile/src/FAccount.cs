/*
 * Maps the five tab-separated columns of the account table to an object and checks logins against
 * them. Fields are read and written through the column-index indexer, which FormatRecord, the
 * DataRow constructor and GetFAccountById use, so stored values pass through unchanged. Only the
 * Password property setter transforms its input: it replaces a plain password with a salted PBKDF2
 * hash. CheckLogin later re-derives that hash from the stored salt and compares the two.
 */
using System;
using System.Text;
using System.Data;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace DBFile
{
    public class FAccount : FObject, IFObject
    {
        public const string TABLE_NAME = "account";

        public const int COL_IND_ID = 0;
        public const int COL_IND_USERNAME = 1;
        public const int COL_IND_PASSWORD = 2;
        public const int COL_IND_ROLE = 3;
        public const int COL_IND_DEPARTMENT_ID = 4;

        public static string[] ColumnName = new string[] { "id", "username", "password", "role", "department_id" };
        public static readonly int NUM_COLS = ColumnName.Length;

        private string id;
        private string username;
        private string password;
        private string role;
        private string department_id;

        /// <summary>
        /// Raw access by column number; unknown indexes read as null, and writes to them are
        /// ignored. Unlike the Password property, this setter stores a password field as given, so
        /// a loaded record keeps its stored hash.
        /// </summary>
        public string this[int col_index]
        {
            get
            {
                switch (col_index)
                {
                    case COL_IND_ID: return id;
                    case COL_IND_USERNAME: return username;
                    case COL_IND_PASSWORD: return password;
                    case COL_IND_ROLE: return role;
                    case COL_IND_DEPARTMENT_ID: return department_id;
                    default:
                        return null;
                }
            }
            set
            {
                switch (col_index)
                {
                    case COL_IND_ID: id = value; break;
                    case COL_IND_USERNAME: username = value; break;
                    case COL_IND_PASSWORD: password = value; break;
                    case COL_IND_ROLE: role = value; break;
                    case COL_IND_DEPARTMENT_ID: department_id = value; break;
                }
            }
        }

        public FAccount()
        {
        }

        public FAccount(DataRow dr)
        {
            this[COL_IND_ID] = dr[COL_IND_ID].ToString();
            this[COL_IND_USERNAME] = dr[COL_IND_USERNAME].ToString();
            this[COL_IND_PASSWORD] = dr[COL_IND_PASSWORD].ToString();
            this[COL_IND_ROLE] = dr[COL_IND_ROLE].ToString();
            this[COL_IND_DEPARTMENT_ID] = dr[COL_IND_DEPARTMENT_ID].ToString();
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
        public string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }
        /// <summary>
        /// The getter returns the stored salt$hash string, never the plain password.
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                // Only a salted PBKDF2 hash ("salt$hash", base64) is kept and written to the table file.
                byte[] salt = new byte[16];
                // A new random 16-byte salt is made on each set, so setting the same password
                // twice stores different strings. Base64 turns the 16 salt bytes into 24
                // characters and the 32 hash bytes into 44.
                using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
                password = Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(DerivePassword(value, salt));
            }
        }
        public string Role
        {
            get
            {
                return role;
            }
            set
            {
                role = value;
            }
        }
        public string DepartmentId
        {
            get
            {
                return department_id;
            }
            set
            {
                department_id = value;
            }
        }

        /// <summary>
        /// Sets the id, then writes the record to account_&lt;id&gt;.txt. new_id must parse as an
        /// int, or Convert.ToInt32 throws FormatException.
        /// </summary>
        public int Add(string new_id)
        {
            this[COL_IND_ID] = new_id;
            string data = FormatRecord();
            return FObject.AddData(TABLE_NAME, data, Convert.ToInt32(new_id));
        }
        /// <summary>
        /// Takes the next free id from GetMaxId; with account_1 and account_2 present, the record
        /// gets id 3.
        /// </summary>
        public int Add()
        {
            DBFile dbf = new DBFile(TABLE_NAME);
            return Add(dbf.GetMaxId().ToString());
        }
        /// <summary>
        /// Returns 0 without writing when the id is not an integer; otherwise it overwrites the
        /// file for that id.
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
        /// Joins the fields with tabs in column order. A null field appends nothing, so an unset
        /// field leaves an empty column. A field that contains a tab adds a column, and GetAllData
        /// then rejects or skips the record.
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

        /// <summary>
        /// Copies the row through the indexer, so the account holds the stored hash, not a plain
        /// password.
        /// </summary>
        public static FAccount GetFAccountById(string id)
        {
            DataRow dr = FObject.GetDataByKey(FAccount.TABLE_NAME, "id", id);
            if (dr == null) 
                return null;
            FAccount user = new FAccount();
            for (int i = 0; i < FAccount.ColumnName.Length; i++)
            {
                user[i] = dr[i].ToString();
            }
            return user;
        }

        /// <summary>
        /// Returns -1 when the directory is not set. Returns 1, with fa filled, for the first row
        /// whose username and password both match. Otherwise returns 0.
        /// </summary>
        public static int CheckLogin(string username, string password, out FAccount fa)
        {
            if (!DBFile.CheckDBDir())
            {
                fa = null;
                return -1;
            }
            DataTable dt = FObject.GetAllData(FAccount.TABLE_NAME);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i][COL_IND_USERNAME].ToString().Equals(username) && PasswordMatches(password, dt.Rows[i][COL_IND_PASSWORD].ToString()))
                {
                    fa = new FAccount(dt.Rows[i]);
                    return 1;
                }
            }
            fa = null;
            return 0;
        }

        /// <summary>
        /// PBKDF2 with SHA-256, 100000 iterations and a 32-byte output. Stored hashes only match
        /// while these values stay the same as when the password was set.
        /// </summary>
        static byte[] DerivePassword(string password, byte[] salt)
        {
            using (var kdf = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
            {
                return kdf.GetBytes(32);
            }
        }

        static bool PasswordMatches(string password, string stored)
        {
            // Base64 never contains '$', so a well-formed stored value splits into exactly two
            // parts: salt and hash.
            string[] parts = stored.Split('$');
            if (parts.Length != 2) return false;
            try
            {
                byte[] expected = Convert.FromBase64String(parts[1]);
                byte[] actual = DerivePassword(password, Convert.FromBase64String(parts[0]));
                // The length difference is folded into diff, and every byte pair is XORed without
                // stopping early, so any mismatch leaves diff nonzero.
                int diff = expected.Length ^ actual.Length;
                for (int i = 0; i < expected.Length && i < actual.Length; i++) diff |= expected[i] ^ actual[i];
                return diff == 0;
            }
            catch (FormatException)
            {
                // Stored parts that are not valid base64 count as no match.
                return false;
            }
        }
    }
}
