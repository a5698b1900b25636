/*
 * Follows a log file in the application's "log" folder, like a tail command. Start opens the named
 * file on a background task, skips what is already in it, and then polls for new lines. Each new
 * non-empty line is posted to the UI thread, where AppendMessage puts it at the top of a list of
 * at most 300 lines. Closing the form clears the shared running flag, which ends the loop and
 * releases the file.
 */
namespace AV950AudioStreamer
{
    using System;
    using System.Windows.Forms;
    using System.Threading.Tasks;
    using System.Threading;
    using System.IO;
    using System.Text;

    public partial class Tail : Form
    {
        /// <summary>
        /// Set to 1 by Start and cleared on close; read and written through Interlocked
        /// because two threads share it.
        /// </summary>
        long running = 0;
        public Tail()
        {
            InitializeComponent();
        }
        private void Tail_Load(object sender, EventArgs e)
        {
            // The default name is the current date as year, month and day, with month and day
            // zero-padded, so month 5 and day 7 give "0507".
            this.textBox1.Text = string.Format("{0}{1:D2}{2:D2}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // Start does nothing if the name is empty or the file does not exist.
            if (this.textBox1.Text.Length == 0) return;
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            file = System.IO.Path.Combine(file, this.textBox1.Text);
            if (System.IO.File.Exists(file) == false) return;
            running = 1;
            Task t = Task.Factory.StartNew(() =>
            {
                deleAppendMsg dele = new deleAppendMsg(AppendMessage);
                // FileShare.ReadWrite lets the file be opened while another process is still
                // writing to it.
                using (var f = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var stream = new StreamReader(f))
                {
                    // Skips the existing contents so that only lines written after Start are
                    // shown.
                    stream.ReadToEnd();
                    while (Interlocked.Read(ref running) == 1)
                    {
                        string s = stream.ReadLine();
                        // Null means end of file for now, so the loop waits 2 seconds and tries
                        // again; a stop can therefore take up to 2 seconds to be seen.
                        if (s == null)
                        {
                            Thread.Sleep(2000);
                            continue;
                        }
                        else if (s == "")
                        {
                            continue;
                        }
                        // BeginInvoke queues the line on the UI thread without waiting for it to
                        // be shown.
                        this.BeginInvoke(dele, s);
                    }
                }
            });
        }
        private delegate void deleAppendMsg(string msg);
        private void AppendMessage(string msg)
        {
            string sAll = msg + "\r\n" + this.textBox2.Text;
            // Splitting on both '\r' and '\n' and dropping empty entries also drops blank lines
            // already in the box.
            string[] aText = sAll.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < aText.Length; i++)
            {
                // With 300 lines shown, a new line makes 301 entries, and the oldest one is cut
                // off.
                if (i >= 300) break;
                sb.AppendFormat("{0}\r\n", aText[i]);
            }
            this.textBox2.Text = sb.ToString();
        }

        private void Tail_FormClosing(object sender, FormClosingEventArgs e)
        {
            Interlocked.Exchange(ref running, 0);
        }
    }
}
