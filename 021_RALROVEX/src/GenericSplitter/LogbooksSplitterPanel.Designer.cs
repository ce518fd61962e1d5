namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    partial class LogbooksSplitterPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_print = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // controlHost
            // 
            this.controlHost.Location = new System.Drawing.Point(0, 24);
            this.controlHost.Size = new System.Drawing.Size(326, 193);
            // 
            // m_print
            // 
            this.m_print.BackColor = System.Drawing.Color.FromArgb(182, 214, 255);
            this.m_print.FlatAppearance.BorderSize = 0;
            this.m_print.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_print.ForeColor = System.Drawing.Color.Transparent;
            this.m_print.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.LogbookEnabled;
            this.m_print.Location = new System.Drawing.Point(148, 4);
            this.m_print.Name = "m_print";
            this.m_print.Size = new System.Drawing.Size(13, 16);
            this.m_print.TabIndex = 5;
            this.m_print.UseVisualStyleBackColor = false;
            this.m_print.Click += new System.EventHandler(this.OnPrintToolBarButtonClick);
            this.m_print.EnabledChanged += new System.EventHandler(this.OnLogbookButtonEnabledChanged);
            // 
            // LogbooksSplitterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_print);
            this.Name = "LogbooksSplitterPanel";
            this.Controls.SetChildIndex(this.m_print, 0);
            this.Controls.SetChildIndex(this.controlHost, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button m_print;
    }
}
