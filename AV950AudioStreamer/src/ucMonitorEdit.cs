/*
 * Edits the command set of one monitor held in Form1.gSoIPCommandSettings. LoadMonitor fills the
 * fields from the commands, choosing each field by the command's "name" attribute. btnSave_Click
 * writes the fields back under the name kept in Monitor, renames the monitor, saves the settings
 * to file, reloads them, and loads the editor again under the new name. LoadMonitor must run
 * before a save, because the save looks up its commands by Monitor.
 */
namespace AV950AudioStreamer
{
    using System;
    using System.Windows.Forms;
    using BriroNia.SoIPAgent;
    using System.Linq;

    public partial class ucMonitorEdit : UserControl
    {
        public string Monitor { get; set; }
        public ucMonitorEdit()
        {
            InitializeComponent();
            // Sets the control texts through Form1.SetUIText with its language data.
            Form1.SetUIText(this, Form1.LangDataSet);
        }

        public void LoadMonitor(string monitor)
        {
            // Monitor keeps the loaded name, so a save still finds the entry after txtMonitor has
            // been edited to a new name.
            this.Monitor = this.txtMonitor.Text = this.lblHiddenMonitor.Text = monitor;
            var monitorCmds = Form1.gSoIPCommandSettings.GetSoIPCommandByMonitor(monitor);
            // If the monitor has no commands, every field keeps whatever it held before.
            if (monitorCmds.Count > 0)
            {
                // The format of the first command sets Text or Hex for the whole set.
                if (monitorCmds[monitorCmds.Keys.ElementAt(0)].Format == SoIPCommand.CommandFormat.Text)
                {
                    this.rdoText.Checked = true;
                }
                else
                {
                    this.rdoHex.Checked = true;
                }
                foreach (string key in monitorCmds.Keys)
                {
                    SoIPCommand cmd = monitorCmds[key];
                    // Commands whose name matches none of the cases below are ignored.
                    string cmdTag = cmd.AttributeValue("name");
                    if (cmdTag == "monitor_on")
                    {
                        this.txtMonitorOn.Text = cmd.InnerText;
                    }
                    else if (cmdTag == "monitor_off")
                    {
                        this.txtMonitorOff.Text = cmd.InnerText;
                    }
                    else if (cmdTag == "monitor_stat")
                    {
                        this.txtMonitorStat.Text = cmd.InnerText;
                        this.txtMonitorStatOn.Text = cmd.AttributeValue("on_stat");
                        this.txtMonitorStatOff.Text = cmd.AttributeValue("off_stat");
                    }
                    else if (cmdTag == "monitor_inp")
                    {
                        this.txtDefaultSource.Text = cmd.InnerText;
                    }
                    else if (cmdTag == "EnterCode")
                    {
                        // A code containing "0d" checks the first item, and one containing "0a"
                        // checks the second, so "0d 0a" checks both. Items are only checked here
                        // and are never unchecked.
                        if (cmd.InnerText.Trim() != "")
                        {
                            if(cmd.InnerText.IndexOf("0d") >= 0)
                            {
                                this.chkTrailing.SetItemChecked(0, true);
                            }
                            if(cmd.InnerText.IndexOf("0a") >= 0)
                            {
                                this.chkTrailing.SetItemChecked(1, true);
                            }
                        }
                    }
                }
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            var moniCmd = Form1.gSoIPCommandSettings.GetSoIPCommandByMonitor(this.Monitor);
            // A save happens only if the monitor has a "monitor_on" command; otherwise the click
            // does nothing.
            if (moniCmd.ContainsKey("monitor_on"))
            {
                var settings = Form1.gSoIPCommandSettings;
                settings.UpdateCommandFormat(this.Monitor, this.rdoHex.Checked ? "hex" : "text");
                settings.UpdateCommandValue(this.Monitor, "monitor_on", this.txtMonitorOn.Text);
                settings.UpdateCommandValue(this.Monitor, "monitor_off", this.txtMonitorOff.Text);
                settings.UpdateCommandValue(this.Monitor, "monitor_stat", this.txtMonitorStat.Text, this.txtMonitorStatOn.Text, this.txtMonitorStatOff.Text);
                settings.UpdateCommandValue(this.Monitor, "monitor_inp", this.txtDefaultSource.Text);
                // Both items give "0d 0a", only the first gives "0d", only the second gives "0a",
                // and neither gives an empty string.
                settings.UpdateCommandValue(this.Monitor, "EnterCode", ((this.chkTrailing.GetItemChecked(0) ? "0d " : "") + (this.chkTrailing.GetItemChecked(1) ? "0a" : "")).Trim());
                // The rename comes after the value updates, because those updates look the monitor
                // up by its old name.
                settings.UpdateMonitorName(this.Monitor, this.txtMonitor.Text);
                settings.UpdateToFile();
                // Reloaded so the caches and this editor show what was saved.
                Form1.gSoIPCommandSettings = new SoIPCommandSettings(Form1.SETTINGS_FILE);
                // Loads under the new name, since the reloaded settings store the monitor under
                // that name.
                LoadMonitor(this.txtMonitor.Text);
            }
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            // The control is only hidden, not disposed, so it can be shown again and reused
            // through LoadMonitor.
            this.Hide();
        }
    }

}
