namespace AV950AudioStreamer
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using BriroNia.SoIPAgent;

    public partial class Form1 : Form
    {
        public const string SETTINGS_FILE = "SoIPCommandSettings.xml";
        public const string LANGUAGE_FILE = "Language.xml";

        public static SoIPCommandSettings gSoIPCommandSettings;
        public static DataSet LangDataSet;

        /// <summary>
        /// Loads the settings and language files from beside the exe and lists the monitors.
        /// </summary>
        public Form1()
        {
            gSoIPCommandSettings = new SoIPCommandSettings(SETTINGS_FILE);
            LangDataSet = new DataSet();
            LangDataSet.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LANGUAGE_FILE));
            InitializeComponent();
            SetUIText(this, LangDataSet);
            ListMonitors();
        }

        /// <summary>
        /// Sets the Text of every control below the given one whose name has a row in the language file.
        /// </summary>
        public static void SetUIText(Control control, DataSet lang)
        {
            foreach (DataRow row in lang.Tables[0].Rows)
            {
                foreach (Control c in control.Controls.Find(row["Name"].ToString(), true))
                {
                    c.Text = row["Value"].ToString();
                }
            }
        }

        private void ListMonitors()
        {
            lstMonitors.Items.Clear();
            lstMonitors.Items.AddRange(gSoIPCommandSettings.GetAllMonitors().ToArray());
        }

        /// <summary>
        /// Opens an editor for the picked monitor in place of the list.
        /// </summary>
        private void lstMonitors_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstMonitors.SelectedItem == null) return;
            var editor = new ucMonitorEdit { Dock = DockStyle.Fill };
            editor.LoadMonitor(lstMonitors.SelectedItem.ToString());
            editor.VisibleChanged += editor_VisibleChanged;
            lstMonitors.Hide();
            Controls.Add(editor);
            editor.BringToFront();
        }

        /// <summary>
        /// The editor hides itself on Return: drop it and list the monitors again, as saved.
        /// </summary>
        private void editor_VisibleChanged(object sender, EventArgs e)
        {
            var editor = (ucMonitorEdit)sender;
            if (editor.Visible) return;
            editor.VisibleChanged -= editor_VisibleChanged;
            Controls.Remove(editor);
            ListMonitors();
            lstMonitors.Show();
        }

        private void btnTail_Click(object sender, EventArgs e)
        {
            new Tail().Show();
        }
    }
}
