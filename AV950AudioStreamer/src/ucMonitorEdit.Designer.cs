namespace AV950AudioStreamer
{
    partial class ucMonitorEdit
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnMonitorEdit = new System.Windows.Forms.Panel();
            this.gbxMonitorCommand = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblMonitorEditModel = new System.Windows.Forms.Label();
            this.lblMonitorEditPowerOff = new System.Windows.Forms.Label();
            this.lblMonitorEditPowerOn = new System.Windows.Forms.Label();
            this.lblMonitorEditPowerStat = new System.Windows.Forms.Label();
            this.lblMonitorEditDefaultSource = new System.Windows.Forms.Label();
            this.lblMonitorEditPowerStatOn = new System.Windows.Forms.Label();
            this.lblMonitorEditPowerStatOff = new System.Windows.Forms.Label();
            this.txtMonitor = new System.Windows.Forms.TextBox();
            this.txtMonitorOn = new System.Windows.Forms.TextBox();
            this.txtMonitorOff = new System.Windows.Forms.TextBox();
            this.txtMonitorStat = new System.Windows.Forms.TextBox();
            this.txtDefaultSource = new System.Windows.Forms.TextBox();
            this.txtMonitorStatOn = new System.Windows.Forms.TextBox();
            this.txtMonitorStatOff = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnReturn = new System.Windows.Forms.Button();
            this.lblHiddenMonitor = new System.Windows.Forms.Label();
            this.rdoText = new System.Windows.Forms.RadioButton();
            this.rdoHex = new System.Windows.Forms.RadioButton();
            this.lblTrailing = new System.Windows.Forms.Label();
            this.chkTrailing = new System.Windows.Forms.CheckedListBox();
            this.pnMonitorEdit.SuspendLayout();
            this.gbxMonitorCommand.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnMonitorEdit
            // 
            this.pnMonitorEdit.Controls.Add(this.btnReturn);
            this.pnMonitorEdit.Controls.Add(this.btnSave);
            this.pnMonitorEdit.Controls.Add(this.gbxMonitorCommand);
            this.pnMonitorEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnMonitorEdit.Font = new System.Drawing.Font("新細明體", 12F);
            this.pnMonitorEdit.Location = new System.Drawing.Point(0, 0);
            this.pnMonitorEdit.Name = "pnMonitorEdit";
            this.pnMonitorEdit.Size = new System.Drawing.Size(1104, 409);
            this.pnMonitorEdit.TabIndex = 0;
            this.pnMonitorEdit.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // gbxMonitorCommand
            // 
            this.gbxMonitorCommand.Controls.Add(this.rdoHex);
            this.gbxMonitorCommand.Controls.Add(this.rdoText);
            this.gbxMonitorCommand.Controls.Add(this.lblHiddenMonitor);
            this.gbxMonitorCommand.Controls.Add(this.lblMonitorEditPowerStatOff);
            this.gbxMonitorCommand.Controls.Add(this.tableLayoutPanel1);
            this.gbxMonitorCommand.Controls.Add(this.lblMonitorEditPowerStatOn);
            this.gbxMonitorCommand.Controls.Add(this.txtMonitorStatOn);
            this.gbxMonitorCommand.Controls.Add(this.txtMonitorStatOff);
            this.gbxMonitorCommand.Location = new System.Drawing.Point(56, 33);
            this.gbxMonitorCommand.Name = "gbxMonitorCommand";
            this.gbxMonitorCommand.Size = new System.Drawing.Size(814, 273);
            this.gbxMonitorCommand.TabIndex = 0;
            this.gbxMonitorCommand.TabStop = false;
            this.gbxMonitorCommand.Text = "groupBox1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.txtMonitor, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblMonitorEditPowerOff, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMonitorEditModel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMonitorEditPowerOn, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMonitorEditPowerStat, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMonitorEditDefaultSource, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtMonitorOn, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtMonitorOff, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtMonitorStat, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtDefaultSource, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblTrailing, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkTrailing, 7, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(133, 30);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(653, 127);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblMonitorEditModel
            // 
            this.lblMonitorEditModel.AutoSize = true;
            this.lblMonitorEditModel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMonitorEditModel.Location = new System.Drawing.Point(4, 1);
            this.lblMonitorEditModel.Name = "lblMonitorEditModel";
            this.lblMonitorEditModel.Size = new System.Drawing.Size(100, 62);
            this.lblMonitorEditModel.TabIndex = 0;
            this.lblMonitorEditModel.Text = "label1";
            this.lblMonitorEditModel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMonitorEditPowerOff
            // 
            this.lblMonitorEditPowerOff.AutoSize = true;
            this.lblMonitorEditPowerOff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMonitorEditPowerOff.Location = new System.Drawing.Point(215, 1);
            this.lblMonitorEditPowerOff.Name = "lblMonitorEditPowerOff";
            this.lblMonitorEditPowerOff.Size = new System.Drawing.Size(97, 62);
            this.lblMonitorEditPowerOff.TabIndex = 4;
            this.lblMonitorEditPowerOff.Text = "label1";
            this.lblMonitorEditPowerOff.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMonitorEditPowerOn
            // 
            this.lblMonitorEditPowerOn.AutoSize = true;
            this.lblMonitorEditPowerOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMonitorEditPowerOn.Location = new System.Drawing.Point(111, 1);
            this.lblMonitorEditPowerOn.Name = "lblMonitorEditPowerOn";
            this.lblMonitorEditPowerOn.Size = new System.Drawing.Size(97, 62);
            this.lblMonitorEditPowerOn.TabIndex = 4;
            this.lblMonitorEditPowerOn.Text = "label1";
            this.lblMonitorEditPowerOn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMonitorEditPowerStat
            // 
            this.lblMonitorEditPowerStat.AutoSize = true;
            this.lblMonitorEditPowerStat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMonitorEditPowerStat.Location = new System.Drawing.Point(319, 1);
            this.lblMonitorEditPowerStat.Name = "lblMonitorEditPowerStat";
            this.lblMonitorEditPowerStat.Size = new System.Drawing.Size(97, 62);
            this.lblMonitorEditPowerStat.TabIndex = 4;
            this.lblMonitorEditPowerStat.Text = "label1";
            this.lblMonitorEditPowerStat.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMonitorEditDefaultSource
            // 
            this.lblMonitorEditDefaultSource.AutoSize = true;
            this.lblMonitorEditDefaultSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMonitorEditDefaultSource.Location = new System.Drawing.Point(423, 1);
            this.lblMonitorEditDefaultSource.Name = "lblMonitorEditDefaultSource";
            this.lblMonitorEditDefaultSource.Size = new System.Drawing.Size(97, 62);
            this.lblMonitorEditDefaultSource.TabIndex = 4;
            this.lblMonitorEditDefaultSource.Text = "label1";
            this.lblMonitorEditDefaultSource.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMonitorEditPowerStatOn
            // 
            this.lblMonitorEditPowerStatOn.AutoSize = true;
            this.lblMonitorEditPowerStatOn.Location = new System.Drawing.Point(437, 176);
            this.lblMonitorEditPowerStatOn.Name = "lblMonitorEditPowerStatOn";
            this.lblMonitorEditPowerStatOn.Size = new System.Drawing.Size(53, 20);
            this.lblMonitorEditPowerStatOn.TabIndex = 1;
            this.lblMonitorEditPowerStatOn.Text = "label1";
            // 
            // lblMonitorEditPowerStatOff
            // 
            this.lblMonitorEditPowerStatOff.AutoSize = true;
            this.lblMonitorEditPowerStatOff.Location = new System.Drawing.Point(437, 205);
            this.lblMonitorEditPowerStatOff.Name = "lblMonitorEditPowerStatOff";
            this.lblMonitorEditPowerStatOff.Size = new System.Drawing.Size(53, 20);
            this.lblMonitorEditPowerStatOff.TabIndex = 1;
            this.lblMonitorEditPowerStatOff.Text = "label1";
            // 
            // txtMonitor
            // 
            this.txtMonitor.Location = new System.Drawing.Point(4, 67);
            this.txtMonitor.Name = "txtMonitor";
            this.txtMonitor.Size = new System.Drawing.Size(100, 31);
            this.txtMonitor.TabIndex = 2;
            // 
            // txtMonitorOn
            // 
            this.txtMonitorOn.Location = new System.Drawing.Point(111, 67);
            this.txtMonitorOn.Name = "txtMonitorOn";
            this.txtMonitorOn.Size = new System.Drawing.Size(97, 31);
            this.txtMonitorOn.TabIndex = 2;
            // 
            // txtMonitorOff
            // 
            this.txtMonitorOff.Location = new System.Drawing.Point(215, 67);
            this.txtMonitorOff.Name = "txtMonitorOff";
            this.txtMonitorOff.Size = new System.Drawing.Size(97, 31);
            this.txtMonitorOff.TabIndex = 2;
            // 
            // txtMonitorStat
            // 
            this.txtMonitorStat.Location = new System.Drawing.Point(319, 67);
            this.txtMonitorStat.Name = "txtMonitorStat";
            this.txtMonitorStat.Size = new System.Drawing.Size(97, 31);
            this.txtMonitorStat.TabIndex = 2;
            // 
            // txtDefaultSource
            // 
            this.txtDefaultSource.Location = new System.Drawing.Point(423, 67);
            this.txtDefaultSource.Name = "txtDefaultSource";
            this.txtDefaultSource.Size = new System.Drawing.Size(97, 31);
            this.txtDefaultSource.TabIndex = 2;
            // 
            // txtMonitorStatOn
            // 
            this.txtMonitorStatOn.Location = new System.Drawing.Point(496, 165);
            this.txtMonitorStatOn.Name = "txtMonitorStatOn";
            this.txtMonitorStatOn.Size = new System.Drawing.Size(59, 31);
            this.txtMonitorStatOn.TabIndex = 2;
            // 
            // txtMonitorStatOff
            // 
            this.txtMonitorStatOff.Location = new System.Drawing.Point(496, 202);
            this.txtMonitorStatOff.Name = "txtMonitorStatOff";
            this.txtMonitorStatOff.Size = new System.Drawing.Size(59, 31);
            this.txtMonitorStatOff.TabIndex = 2;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(655, 327);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 41);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnReturn
            // 
            this.btnReturn.Location = new System.Drawing.Point(747, 327);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(75, 41);
            this.btnReturn.TabIndex = 1;
            this.btnReturn.Text = "btnReturn";
            this.btnReturn.UseVisualStyleBackColor = true;
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            // 
            // lblHiddenMonitor
            // 
            this.lblHiddenMonitor.AutoSize = true;
            this.lblHiddenMonitor.Location = new System.Drawing.Point(97, 176);
            this.lblHiddenMonitor.Name = "lblHiddenMonitor";
            this.lblHiddenMonitor.Size = new System.Drawing.Size(142, 20);
            this.lblHiddenMonitor.TabIndex = 3;
            this.lblHiddenMonitor.Text = "lblHiddenMonitor";
            this.lblHiddenMonitor.Visible = false;
            // 
            // rdoText
            // 
            this.rdoText.AutoSize = true;
            this.rdoText.Location = new System.Drawing.Point(49, 99);
            this.rdoText.Name = "rdoText";
            this.rdoText.Size = new System.Drawing.Size(63, 24);
            this.rdoText.TabIndex = 4;
            this.rdoText.TabStop = true;
            this.rdoText.Text = "Text";
            this.rdoText.UseVisualStyleBackColor = true;
            // 
            // rdoHex
            // 
            this.rdoHex.AutoSize = true;
            this.rdoHex.Location = new System.Drawing.Point(48, 129);
            this.rdoHex.Name = "rdoHex";
            this.rdoHex.Size = new System.Drawing.Size(61, 24);
            this.rdoHex.TabIndex = 4;
            this.rdoHex.TabStop = true;
            this.rdoHex.Text = "Hex";
            this.rdoHex.UseVisualStyleBackColor = true;
            // 
            // lblTrailing
            // 
            this.lblTrailing.AutoSize = true;
            this.lblTrailing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTrailing.Location = new System.Drawing.Point(529, 1);
            this.lblTrailing.Name = "lblTrailing";
            this.lblTrailing.Size = new System.Drawing.Size(120, 62);
            this.lblTrailing.TabIndex = 6;
            this.lblTrailing.Text = "label2";
            this.lblTrailing.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkTrailing
            // 
            this.chkTrailing.FormattingEnabled = true;
            this.chkTrailing.Items.AddRange(new object[] {
            "0x0d",
            "0x0a"});
            this.chkTrailing.Location = new System.Drawing.Point(529, 67);
            this.chkTrailing.Name = "chkTrailing";
            this.chkTrailing.Size = new System.Drawing.Size(120, 56);
            this.chkTrailing.TabIndex = 7;
            // 
            // ucMonitorEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnMonitorEdit);
            this.Name = "ucMonitorEdit";
            this.Size = new System.Drawing.Size(1104, 409);
            this.pnMonitorEdit.ResumeLayout(false);
            this.gbxMonitorCommand.ResumeLayout(false);
            this.gbxMonitorCommand.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnMonitorEdit;
        private System.Windows.Forms.GroupBox gbxMonitorCommand;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblMonitorEditModel;
        private System.Windows.Forms.Label lblMonitorEditPowerOff;
        private System.Windows.Forms.Label lblMonitorEditPowerOn;
        private System.Windows.Forms.Label lblMonitorEditPowerStat;
        private System.Windows.Forms.Label lblMonitorEditDefaultSource;
        private System.Windows.Forms.Label lblMonitorEditPowerStatOff;
        private System.Windows.Forms.TextBox txtMonitor;
        private System.Windows.Forms.TextBox txtMonitorOn;
        private System.Windows.Forms.TextBox txtMonitorOff;
        private System.Windows.Forms.TextBox txtMonitorStat;
        private System.Windows.Forms.TextBox txtDefaultSource;
        private System.Windows.Forms.Label lblMonitorEditPowerStatOn;
        private System.Windows.Forms.TextBox txtMonitorStatOn;
        private System.Windows.Forms.TextBox txtMonitorStatOff;
        private System.Windows.Forms.Button btnReturn;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblHiddenMonitor;
        private System.Windows.Forms.RadioButton rdoHex;
        private System.Windows.Forms.RadioButton rdoText;
        private System.Windows.Forms.Label lblTrailing;
        private System.Windows.Forms.CheckedListBox chkTrailing;
    }
}
