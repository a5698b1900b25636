/*
 * Appends timestamped lines to daily text files in a log folder. The one-argument ToLog writes
 * under the application directory, guarded by one process-wide mutex, and lets I/O errors reach
 * the caller. The three-argument ToLog writes a prefixed file under any base path, using a mutex
 * chosen per path and prefix. It passes its own failures to ToExceptionLog, which appends to
 * exception_ files in the application's log folder. Every write opens, appends to and closes the
 * file.
 */
using System;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;

namespace BriroNia
{
    public class Logger
    {
        static Mutex log_lock = new Mutex();
        /// <summary>
        /// Writes one line to a per-day file such as log/20240105.log under the app directory; an
        /// exception here still releases the mutex.
        /// </summary>
        public static void ToLog(string msg)
        {
            log_lock.WaitOne();
            try
            {
                string logPath = AppDomain.CurrentDomain.BaseDirectory;
                DateTime n = DateTime.Now;
                // Zero-padded year, month and day give file names that sort by date, one file per
                // local calendar day.
                string fileName = String.Format("{0:d4}{1:d2}{2:d2}.log", n.Year, n.Month, n.Day);
                var dirPath = Path.Combine(logPath, "log");
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                fileName = Path.Combine(dirPath, fileName);
                using (var sw = new StreamWriter(fileName, true, Encoding.UTF8))
                {
                    // Hours, minutes and seconds are padded to two digits but milliseconds are
                    // not. So 7 ms after 09:05:03 prints 09:05:03.7, and 70 ms prints 09:05:03.70.
                    sw.WriteLine(String.Format("{0:d2}:{1:d2}:{2:d2}.{3:d} {4}", n.Hour, n.Minute, n.Second, n.Millisecond, msg));
                }
            }
            finally
            {
                log_lock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Keys are logPath plus prefix, so each target file gets its own mutex; the dictionary
        /// itself is locked while it is read or filled.
        /// </summary>
        static private Mutex GetLock(string k)
        {
            lock (dictLogLock)
            {
                if (dictLogLock.ContainsKey(k))
                {
                    return dictLogLock[k];
                }
                else
                {
                    Mutex mu = new Mutex();
                    dictLogLock.Add(k, mu);
                    return dictLogLock[k];
                }
            }
        }
        /// <summary>
        /// Entries are never removed, so one mutex lives for each distinct path-and-prefix string
        /// for the life of the process.
        /// </summary>
        static Dictionary<string, Mutex> dictLogLock = new Dictionary<string, Mutex>();
        public static void ToLog(string logPath, string filePrefix, string msg)
        {
            // The mutex is fetched before the try, and the finally block releases it however the
            // write ends.
            Mutex log_lock = GetLock(logPath+filePrefix);
            try
            {
                log_lock.WaitOne();
                DateTime n = DateTime.Now;
                string fileName = String.Format("{0}_{1:d4}{2:d2}{3:d2}.log", filePrefix, n.Year, n.Month, n.Day);
                var dirPath = Path.Combine(logPath, "log");
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                fileName = Path.Combine(dirPath, fileName);
                using (var sw = new StreamWriter(fileName, true, Encoding.UTF8))
                {
                    sw.WriteLine(String.Format("{0:d2}:{1:d2}:{2:d2}.{3:d} {4}", n.Hour, n.Minute, n.Second, n.Millisecond, msg));
                }
            }
            catch (Exception e)
            {
                // The failure goes to the exception log instead of propagating, so only an error
                // inside ToExceptionLog itself reaches the caller.
                ToExceptionLog(e.ToString());
            }
            finally
            {
                if (log_lock != null)
                {
                    log_lock.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Takes no mutex. It writes exception_ plus the zero-padded date and .log in the
        /// application's log folder, using the same line format as ToLog.
        /// </summary>
        static void ToExceptionLog(string msg)
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }
            DateTime n = DateTime.Now;
            logPath = Path.Combine(logPath, String.Format("exception_{0:d4}{1:d2}{2:d2}.log", n.Year, n.Month, n.Day));
            using (var sw = new StreamWriter(logPath, true, Encoding.UTF8))
            {
                sw.WriteLine(String.Format("{0:d2}:{1:d2}:{2:d2}.{3:d} {4}", n.Hour, n.Minute, n.Second, n.Millisecond, msg));
            }
        }
    }
}
