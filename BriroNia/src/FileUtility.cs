using System.Net.Sockets;

namespace BriroNia
{
    public class FileUtility
    {
        /// <summary>
        /// Probes for an exclusive read-write open; any IOException, including a missing file, is
        /// reported as locked.
        /// </summary>
        public static bool IsFileLocked(System.IO.FileInfo file)
        {

            System.IO.FileStream stream = null;

            try
            {
                stream = file.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (System.IO.IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                // The probe stream is closed on both paths so the check itself never leaves the
                // file held.
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }
    }
}
