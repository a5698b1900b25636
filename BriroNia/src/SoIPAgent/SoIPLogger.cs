/*
 * Appends timestamped lines to a per-day file in a log folder under LogPath. A static mutex lets
 * only one thread in the process write at a time.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;

namespace BriroNia.SoIPAgent
{
    public class SoIPLogger
    {
        private static Mutex log_lock = new Mutex();
        /// <summary>
        /// Read on every call, so changing it redirects later entries.
        /// </summary>
        public static string LogPath = AppDomain.CurrentDomain.BaseDirectory;
        public static void ToLog(string msg)
        {
            log_lock.WaitOne();
            try
            {
                string path = LogPath;
                DateTime now = DateTime.Now;
                // With d4 and d2 padding, the name follows the pattern soip_YYYYMMDD.log, so each
                // day has its own file.
                string logfile = string.Format("soip_{0:d4}{1:d2}{2:d2}.log", now.Year, now.Month, now.Day);
                string logpath = Path.Combine(path, @"log");
                if (!Directory.Exists(logpath))
                {
                    Directory.CreateDirectory(logpath);
                }
                logfile = Path.Combine(logpath, logfile);
                using (StreamWriter writer = new StreamWriter(logfile, true, Encoding.UTF8))
                {
                    // Milliseconds are not padded. For example, 5 ms prints as ".5", not ".005".
                    writer.WriteLine(string.Format("{0:d2}:{1:d2}:{2:d2}.{3:d} {4}", now.Hour, now.Minute, now.Second, now.Millisecond, msg));
                }
            }
            finally
            {
                // Released in finally, so an IO exception cannot leave the mutex held and block
                // later callers.
                log_lock.ReleaseMutex();
            }
        }
    }
}
