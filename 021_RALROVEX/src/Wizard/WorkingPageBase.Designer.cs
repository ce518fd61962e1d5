namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
    partial class WorkingPageBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
		    Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.m_InfoLabel = new System.Windows.Forms.Label();
            this.m_StatusLabel = new System.Windows.Forms.Label();
            this.m_progressBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_InfoLabel
            // 
            this.m_InfoLabel.AutoSize = true;
            this.m_InfoLabel.Location = new System.Drawing.Point(23, 40);
            this.m_InfoLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
            this.m_InfoLabel.Name = "m_InfoLabel";
            this.m_InfoLabel.Size = new System.Drawing.Size(0, 13);
            this.m_InfoLabel.TabIndex = 0;
            // 
            // m_StatusLabel
            // 
            this.m_StatusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_StatusLabel.Location = new System.Drawing.Point(23, 98);
            this.m_StatusLabel.Name = "m_StatusLabel";
            this.m_StatusLabel.Size = new System.Drawing.Size(554, 377);
            this.m_StatusLabel.TabIndex = 1;
            // 
            // m_progressBar
            // 
            this.m_progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		    appearance1.ForeColor = System.Drawing.Color.Black;
            this.m_progressBar.FillAppearance = appearance1;
            this.m_progressBar.Location = new System.Drawing.Point(23, 61);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(554, 23);
            this.m_progressBar.TabIndex = 2;
            this.m_progressBar.Text = "[Formatted]";
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 1;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this.m_InfoLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this.m_StatusLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this.m_progressBar, 0, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 40, 20, 20);
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(600, 495);
            this._tableLayoutPanel.TabIndex = 3;
            // 
            // WorkingPageBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "WorkingPageBase";
            this.Size = new System.Drawing.Size(600, 495);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label m_InfoLabel;
        private System.Windows.Forms.Label m_StatusLabel;
        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar m_progressBar;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    }
}
