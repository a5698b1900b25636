namespace AV950AudioStreamer
{
    partial class Form1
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
            this.lstMonitors = new System.Windows.Forms.ListBox();
            this.btnTail = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstMonitors
            // 
            this.lstMonitors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstMonitors.Font = new System.Drawing.Font("Calibri", 12F);
            this.lstMonitors.Name = "lstMonitors";
            this.lstMonitors.TabIndex = 0;
            this.lstMonitors.SelectedIndexChanged += new System.EventHandler(this.lstMonitors_SelectedIndexChanged);
            // 
            // btnTail
            // 
            this.btnTail.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnTail.Name = "btnTail";
            this.btnTail.Size = new System.Drawing.Size(1104, 36);
            this.btnTail.TabIndex = 1;
            this.btnTail.Text = "btnTail";
            this.btnTail.UseVisualStyleBackColor = true;
            this.btnTail.Click += new System.EventHandler(this.btnTail_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1104, 445);
            this.Controls.Add(this.lstMonitors);
            this.Controls.Add(this.btnTail);
            this.Name = "Form1";
            this.Text = "AV950 Audio Streamer";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox lstMonitors;
        private System.Windows.Forms.Button btnTail;
    }
}
