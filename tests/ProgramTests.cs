using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AV950AudioStreamer;
using BriroNia;
using BriroNia.SoIPAgent;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Single() throws when no control, or more than one, has this name anywhere below the
        /// parent, so a renamed or duplicated control fails the test here.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Each control is followed by all of its descendants, so nested group boxes and user
        /// controls are covered.
        /// </summary>
        static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// Polls every 50 ms while letting the message loop run, so timers and handlers can fire; 3
        /// seconds means up to 60 polls. The last check runs after the loop so a condition met
        /// during the final sleep still counts.
        /// </summary>
        static bool Pump(Func<bool> done, int seconds)
        {
            for (int i = 0; i < seconds * 20 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return done();
        }

        [Fact]
        public void MainWindow_ListsMonitorsInLanguageTexts()
        {
            using (var form = new Form1())
            {
                form.Show();
                var list = Find<ListBox>(form, "lstMonitors");
                // Both names come from the shipped settings file and must keep this order.
                Assert.Equal(new[] { "TEXT_MONITOR01", "HEX_MONITOR01" }, list.Items.Cast<string>());
                // Selecting a monitor brings up the editor whose controls are looked up below.
                list.SelectedIndex = 0;
                Assert.Equal("Save", Find<Button>(form, "btnSave").Text);
                Assert.Equal("Model", Find<Label>(form, "lblMonitorEditModel").Text);
                // These are the designer names; a control still showing one means its language
                // text was never applied.
                var placeholders = new[] { "label1", "label2", "groupBox1", "btnSave", "btnReturn", "btnTail" };
                Assert.DoesNotContain(All(form), c => placeholders.Contains(c.Text));

                Find<Button>(form, "btnTail").PerformClick();
                // The Tail window is a separate open form that the using block does not dispose,
                // and Single() also proves exactly one was opened.
                Application.OpenForms.OfType<Tail>().Single().Close();
            }
        }

        [Fact]
        public void MonitorEditor_LoadsSavesAndReturns()
        {
            // The editor saves into the real settings file, so its text is put back in finally for
            // the other tests.
            string path = Path.Combine(SoIPSettingsTests.Base, Form1.SETTINGS_FILE);
            string original = File.ReadAllText(path);
            try
            {
                using (var form = new Form1())
                {
                    form.Show();
                    var list = Find<ListBox>(form, "lstMonitors");
                    list.SelectedItem = "HEX_MONITOR01";
                    Assert.Equal("HEX_MONITOR01", Find<TextBox>(form, "txtMonitor").Text);
                    Assert.Equal("50 57 52 20 4F 4E", Find<TextBox>(form, "txtMonitorOn").Text);
                    Assert.Equal("PWR=OFF", Find<TextBox>(form, "txtMonitorStatOff").Text);
                    Assert.Equal("49 4E 50 20 32", Find<TextBox>(form, "txtDefaultSource").Text);
                    Assert.True(Find<RadioButton>(form, "rdoHex").Checked);
                    var trailing = Find<CheckedListBox>(form, "chkTrailing");
                    Assert.True(trailing.GetItemChecked(0) && trailing.GetItemChecked(1));

                    Find<TextBox>(form, "txtMonitorOn").Text = "50 57 52 20 31";
                    Find<TextBox>(form, "txtMonitor").Text = "HEX_MONITOR02";
                    // With only item 0 still checked, the saved command ends with the single 0x0D
                    // asserted below.
                    trailing.SetItemChecked(1, false);
                    Find<Button>(form, "btnSave").PerformClick();

                    var saved = new SoIPCommandSettings(Form1.SETTINGS_FILE);
                    Assert.Equal(new[] { "TEXT_MONITOR01", "HEX_MONITOR02" }, saved.GetAllMonitors());
                    Assert.Equal(new byte[] { 0x50, 0x57, 0x52, 0x20, 0x31, 0x0D }, saved.GetCommand("127.0.0.3", "monitor_on"));
                    Assert.Equal("HEX_MONITOR02", Find<TextBox>(form, "txtMonitor").Text);

                    Find<Button>(form, "btnReturn").PerformClick();
                    // Return removes the editor and shows the list again, refreshed with the
                    // renamed monitor.
                    Assert.Empty(form.Controls.OfType<ucMonitorEdit>());
                    Assert.True(list.Visible);
                    Assert.Contains("HEX_MONITOR02", list.Items.Cast<string>());

                    list.SelectedItem = "TEXT_MONITOR01";
                    Assert.True(Find<RadioButton>(form, "rdoText").Checked);
                    // Looked up again because the earlier editor was removed by Return.
                    trailing = Find<CheckedListBox>(form, "chkTrailing");
                    Assert.True(trailing.GetItemChecked(0));
                    Assert.False(trailing.GetItemChecked(1));
                }
            }
            finally
            {
                File.WriteAllText(path, original);
            }
        }

        [Fact]
        public void Tail_ShowsNewLinesNewestFirst()
        {
            DateTime n = DateTime.Now;
            // Written before Tail starts, so it must never be shown.
            Logger.ToLog("before start");
            using (var tail = new Tail())
            {
                tail.Show();
                var name = Find<TextBox>(tail, "textBox1");
                var shown = Find<TextBox>(tail, "textBox2");
                var start = Find<Button>(tail, "button1");
                string today = name.Text;
                Assert.Equal(string.Format("{0:d4}{1:d2}{2:d2}.log", n.Year, n.Month, n.Day), today);

                // Neither an empty name nor a file that does not exist may start following; the
                // check below waits 3 seconds for any output.
                name.Text = "";
                start.PerformClick();
                name.Text = "missing.log";
                start.PerformClick();
                name.Text = today;
                Logger.ToLog("not followed");
                Assert.False(Pump(() => shown.Text.Length > 0, 3));

                start.PerformClick();
                // Gives the follower a second to begin before the new lines are written.
                Pump(() => false, 1);
                Logger.ToLog("first new line");
                Logger.ToLog("second new line");
                Assert.True(Pump(() => shown.Text.Contains("first new line") && shown.Text.Contains("second new line"), 10));
                var lines = shown.Lines.ToList();
                // Shown lines carry text before the message, so only the end is matched; newest
                // first means the second line sits above the first.
                int second = lines.FindIndex(l => l.EndsWith(" second new line"));
                int first = lines.FindIndex(l => l.EndsWith(" first new line"));
                Assert.True(second >= 0 && second < first);
                Assert.DoesNotContain("before start", shown.Text);
                tail.Close();
            }
        }
    }
}
