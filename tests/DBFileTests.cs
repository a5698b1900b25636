using System;
using System.IO;
using DBFile;
using Xunit;
using DB = DBFile.DBFile;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test gets its own temp folder as the shared DB directory. Tests run one at a time
    /// because SetDBDir and the FDevice.AllDevices cache are static.
    /// </summary>
    public class DBFileTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "dbfile_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Year padded to four digits, month and day to two, joined by slashes. This matches the
        /// execute-date text the schedules store.
        /// </summary>
        static readonly string Today = string.Format("{0:d4}/{1:d2}/{2:d2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        public DBFileTests()
        {
            Directory.CreateDirectory(dir);
            DB.SetDBDir(dir);
            // Drops any device cache an earlier test loaded from its own folder.
            FDevice.AllDevices = null;
        }

        public void Dispose()
        {
            // Clears the shared directory before its folder is deleted, so no later test writes
            // into a missing path.
            DB.SetDBDir(string.Empty);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FileTable_AddUpdateSelectDelete()
        {
            var dbf = new DB(FDepartment.TABLE_NAME);
            // GetMaxId gives the next free id, one past the highest stored. It is 1 on an empty
            // table and 6 with ids 1 and 5. After 5 is deleted it is 2.
            Assert.Equal(1, dbf.GetMaxId());
            Assert.Equal(1, FObject.AddData(FDepartment.TABLE_NAME, "1\tSales", 1));
            Assert.Equal(1, FObject.AddData(FDepartment.TABLE_NAME, "5\tSupport", 5));
            // Each row is stored as its own file, named table_id.txt.
            Assert.True(File.Exists(Path.Combine(dir, "department_5.txt")));
            Assert.Equal(6, dbf.GetMaxId());

            FObject.UpdateData(FDepartment.TABLE_NAME, "5\tHelp desk", 5);
            Assert.Equal("5\tHelp desk", dbf.SelectById(5));
            Assert.Equal(2, dbf.SelectAll().Count);
            Assert.Equal(2, FObject.GetAllData(FDepartment.TABLE_NAME).Rows.Count);
            Assert.Equal("Help desk", FObject.GetDataByKey(FDepartment.TABLE_NAME, "id", "5")["name"]);
            Assert.Null(FObject.GetDataByKey(FDepartment.TABLE_NAME, "id", "7"));

            FObject.Delete(FDepartment.TABLE_NAME, 5);
            // A deleted row reads back as an empty string, not null.
            Assert.Equal(string.Empty, dbf.SelectById(5));
            Assert.Equal(2, dbf.GetMaxId());

            // A failed write leaves the table lock free for other threads.
            DB.SetDBDir(Path.Combine(dir, "missing"));
            Assert.ThrowsAny<IOException>(() => FObject.AddData(FDepartment.TABLE_NAME, "2\tHR", 2));
            DB.SetDBDir(dir);
            // Background, so a thread stuck on a held lock cannot keep the test run alive.
            var other = new System.Threading.Thread(() => dbf.SelectById(1)) { IsBackground = true };
            other.Start();
            Assert.True(other.Join(2000));
        }

        [Fact]
        public void GetAllData_WrongColumnCount_GivesNoTable()
        {
            // One column too many makes the whole table unreadable. GetAllData gives null, and so
            // does the lookup built on it.
            FObject.AddData(FDepartment.TABLE_NAME, "1\tSales\textra", 1);
            Assert.Null(FObject.GetAllData(FDepartment.TABLE_NAME));
            Assert.Null(FDepartment.GetDepartmentById("1"));
        }

        [Fact]
        public void Accounts_AddUpdateAndCheckLogin()
        {
            FAccount fa;
            var account = new FAccount { UserName = "admin", Password = "secret", Role = "1", DepartmentId = "1" };
            Assert.Equal(1, account.Add());
            Assert.Equal("1", account.ID);
            Assert.Equal(0, FAccount.CheckLogin("admin", "wrong", out fa));
            Assert.Null(fa);
            Assert.Equal(1, FAccount.CheckLogin("admin", "secret", out fa));
            Assert.Equal("1", fa.ID);
            // The stored account file never holds the plain password.
            Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(dir, "account_1.txt")));

            account.Password = "changed";
            account.Update();
            Assert.Equal(account.Password, FAccount.GetFAccountById("1").Password);
            Assert.Equal(0, FAccount.CheckLogin("admin", "secret", out fa));
            Assert.Equal(1, FAccount.CheckLogin("admin", "changed", out fa));
            // An ID that matches no row updates nothing and gives 0.
            Assert.Equal(0, new FAccount { ID = "x" }.Update());

            DB.SetDBDir(string.Empty);
            // With no DB directory the check gives -1, kept apart from 0 for wrong credentials.
            Assert.Equal(-1, FAccount.CheckLogin("admin", "changed", out fa));
        }

        [Fact]
        public void OtherTables_ReadBackById()
        {
            new FDepartment { Name = "Sales" }.Add();
            Assert.Equal("Sales", FDepartment.GetDepartmentById("1").Name);

            var channel = new FChannel();
            channel[FChannel.COL_IND_K] = "3";
            channel[FChannel.COL_IND_TITLE] = "News";
            channel.Add();
            Assert.Equal("News", FChannel.GetChannelByNo("3")[FChannel.COL_IND_TITLE]);

            var template = new FTemplate { Name = "grid", WXH = "5*5", Tiles = "0" };
            Assert.Equal("1", template.AddEx());
            Assert.Equal("5*5", FTemplate.GetFTemplateById("1").WXH);

            var mode = new FMode();
            mode[FMode.COL_IND_MODE_NAME] = "night";
            mode[FMode.COL_IND_STATUS] = "idle";
            mode.Add();
            Assert.Equal("night", FMode.GetModeById("1")[FMode.COL_IND_MODE_NAME]);
            Assert.Equal("night", FMode.GetModeDataById("1", FMode.COL_IND_MODE_NAME));
            Assert.Equal("idle", FMode.GetModeDataById("1", FMode.COL_IND_STATUS));
            // An index past the last column gives an empty string, not an exception.
            Assert.Equal(string.Empty, FMode.GetModeDataById("1", FMode.NUM_COLS));

            var period = new FClassPeriod { Name = "first", STime = "08:00", ETime = "08:45" };
            period.AddEx();
            Assert.Equal("08:45", FClassPeriod.GetFClassPeriodById("1").ETime);
        }

        [Fact]
        public void HTable_ValueByKey()
        {
            var h = new FHTable();
            h[FHTable.COL_IND_K] = "host_ip";
            h[FHTable.COL_IND_V] = "127.0.0.1";
            h.Add();
            Assert.Equal("127.0.0.1", FHTable.GetValueByKey("host_ip"));
            Assert.Null(FHTable.GetValueByKey("host_mask"));
        }

        static FDevice Device(string type, string ip, string mac, string name)
        {
            var d = new FDevice();
            d[FDevice.COL_IND_DEVICE_TYPE] = type;
            d[FDevice.COL_IND_IP] = ip;
            d[FDevice.COL_IND_MAC] = mac;
            d[FDevice.COL_IND_NAME] = name;
            return d;
        }

        [Fact]
        public void Devices_CachedLookupsAndCacheUpdates()
        {
            FDevice.AddToAllDevice(Device("1", "127.0.0.9", "00:20:FE:00:00:09", "early"));
            FDevice.UpdateAllDevice(Device("1", "127.0.0.9", "00:20:FE:00:00:09", "early"));
            Device("1", "127.0.0.2", "00:20:FE:00:00:01", "tx1").Add();
            Device("2", "127.0.0.3", "00:20:FE:00:00:02", "rx1").Add();
            // A blank name keeps this device out of the type list, so type 1 counts only tx1.
            Device("1", "127.0.0.4", "00:20:FE:00:00:03", " ").Add();

            Assert.Single(FDevice.GetDeviceListByTypeId("1").Rows);
            Assert.Equal("rx1", FDevice.GetDeviceByIP("127.0.0.3")[FDevice.COL_IND_NAME]);
            Assert.Equal("127.0.0.2", FDevice.GetDeviceByMAC("00:20:FE:00:00:01")[FDevice.COL_IND_IP]);
            Assert.Null(FDevice.GetDeviceByIP("127.0.0.9"));
            Assert.Equal("00:20:FE:00:00:01", FDevice.GetDeviceDataById("1", FDevice.COL_IND_MAC));
            Assert.Equal("tx1", FDevice.GetDeviceDataById("1", FDevice.COL_IND_NAME));

            FDevice.AddToAllDevice(Device("1", "127.0.0.5", "00:20:FE:00:00:04", "tx2"));
            // AddToAllDevice changes the cache only. The sequence moves to 4, but no row file is
            // written.
            Assert.Equal("4", FDevice.GetAllDevMaxSeq());
            Assert.Equal(2, FDevice.GetDeviceListByTypeId("1").Rows.Count);
            Assert.Equal(string.Empty, new DB(FDevice.TABLE_NAME).SelectById(4));

            var renamed = FDevice.GetDeviceByIP("127.0.0.5");
            renamed[FDevice.COL_IND_NAME] = "tx2b";
            FDevice.UpdateAllDevice(renamed);
            Assert.Equal("tx2b", FDevice.GetDeviceByMAC("00:20:FE:00:00:04")[FDevice.COL_IND_NAME]);

            // A bad id in the device file fails the lookup but leaves the cache lock free for other threads.
            FDevice.AllDevices = null;
            FObject.AddData(FDevice.TABLE_NAME, "x\t1\t127.0.0.6\t00:20:FE:00:00:06\ttx3", 9);
            Assert.Throws<FormatException>(() => FDevice.GetDeviceByIP("127.0.0.6"));
            bool free = false;
            // Tried from a second thread because a Mutex is reentrant for the thread that owns it.
            var other = new System.Threading.Thread(() => { free = FDevice.lock_alldev.WaitOne(1000); if (free) FDevice.lock_alldev.ReleaseMutex(); });
            other.Start();
            other.Join();
            Assert.True(free);
        }

        static void Schedule(string id, string action, string executed, string cycle, string executeDate, string plan = "2026/01/01 08:00", string param2 = "")
        {
            var s = new FSchedule();
            s[FSchedule.COL_IND_ACTION_ID] = action;
            s[FSchedule.COL_IND_ACTION_DATETIME] = plan;
            s[FSchedule.COL_IND_EXECUTED] = executed;
            s[FSchedule.COL_IND_CYCLE] = cycle;
            s[FSchedule.COL_IND_EXECUTE_DATE] = executeDate;
            s[FSchedule.COL_IND_CYCLE_PARAM_2] = param2;
            s.Add(id);
        }

        [Fact]
        public void Schedules_EnabledAndTodoLists()
        {
            Schedule("1", "a", "N", "once", "");
            Schedule("2", "b", "Y", "daily", "2000/01/01");
            Schedule("3", "a", "Y", "daily", Today);
            Schedule("4", "b", "Y", "once", Today, "P1");
            Schedule("5", "a", "N", "once", "", param2: "disabled");
            Schedule("6", "b", "Y", "D", "2000/01/01");
            Schedule("7", "b", "Y", "W", Today);

            Assert.Equal(new[] { "1", "4", "6" }, Ids(FSchedule.GetEnabledScheduleList()));
            Assert.Equal(new[] { "1", "5", "6" }, Ids(FSchedule.GetTodoScheuleList()));
            Assert.Equal(new[] { "1", "5" }, Ids(FSchedule.GetScheduleListByActionId("a")));
            Assert.Equal("Y", FSchedule.GetScheduleById("7")[FSchedule.COL_IND_EXECUTED]);
            Assert.Null(FSchedule.GetScheduleById("8"));
        }

        static string[] Ids(System.Data.DataTable dt)
        {
            var ids = new System.Collections.Generic.List<string>();
            foreach (System.Data.DataRow dr in dt.Rows) ids.Add(dr[0].ToString());
            // Ordinal sort, so the check ignores the order rows come back in.
            ids.Sort(StringComparer.Ordinal);
            return ids.ToArray();
        }
    }
}
