namespace Jalvirio.Fdm.Automatic.TrayIconApplication.Forms
{
	partial class FdmTrayIconEventLog
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.RichTextBox richTextBox1;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FdmTrayIconEventLog));
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			this.richTextBox1.BackColor = System.Drawing.Color.White;
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.Location = new System.Drawing.Point(0, 0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new System.Drawing.Size(784, 256);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			// 
			// FdmTrayIconEventLog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(784, 256);
			this.Controls.Add(this.richTextBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FdmTrayIconEventLog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FdmTrayIconEventLog";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FdmTrayIconEventLog_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FdmTrayIconEventLog_FormClosing);
			this.ResumeLayout(false);
		}
	}
}
