namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
    internal partial class WorkingPage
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.m_progressBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.m_statusLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_bytesReceivedLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_progressBar
            // 
            this.m_progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_progressBar.Location = new System.Drawing.Point(2, 134);
            this.m_progressBar.Margin = new System.Windows.Forms.Padding(2);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(371, 16);
            this.m_progressBar.TabIndex = 0;
            this.m_progressBar.Text = "[Formatted]";
            // 
            // m_statusLabel
            // 
            this.m_statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_statusLabel.Location = new System.Drawing.Point(3, 155);
            this.m_statusLabel.Name = "m_statusLabel";
            this.m_statusLabel.Size = new System.Drawing.Size(369, 126);
            this.m_statusLabel.TabIndex = 1;
            // 
            // m_bytesReceivedLabel
            // 
            appearance1.TextHAlignAsString = "Center";
            this.m_bytesReceivedLabel.Appearance = appearance1;
            this.m_bytesReceivedLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_bytesReceivedLabel.Location = new System.Drawing.Point(3, 101);
            this.m_bytesReceivedLabel.Name = "m_bytesReceivedLabel";
            this.m_bytesReceivedLabel.Size = new System.Drawing.Size(369, 28);
            this.m_bytesReceivedLabel.TabIndex = 2;
            // 
            // m_tableLayoutPanel
            // 
            this.m_tableLayoutPanel.ColumnCount = 1;
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tableLayoutPanel.Controls.Add(this.m_statusLabel, 0, 2);
            this.m_tableLayoutPanel.Controls.Add(this.m_bytesReceivedLabel, 0, 0);
            this.m_tableLayoutPanel.Controls.Add(this.m_progressBar, 0, 1);
            this.m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.RowCount = 3;
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.Size = new System.Drawing.Size(375, 284);
            this.m_tableLayoutPanel.TabIndex = 3;
            // 
            // WorkingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(370, 280);
            this.Controls.Add(this.m_tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "WorkingPage";
            this.Size = new System.Drawing.Size(375, 284);
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar m_progressBar;
        private Infragistics.Win.Misc.UltraLabel m_statusLabel;
        private Infragistics.Win.Misc.UltraLabel m_bytesReceivedLabel;
        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel;
    }
}
