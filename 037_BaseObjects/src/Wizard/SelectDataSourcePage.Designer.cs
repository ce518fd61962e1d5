#pragma warning disable 1591

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    partial class SelectDataSourcePage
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_OpenPathDalog = new Infragistics.Win.Misc.UltraButton();
            this.m_FilePath = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_GroupBox = new System.Windows.Forms.GroupBox();
            this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.m_FilePath)).BeginInit();
            this.m_GroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OpenPathDalog
            // 
            this.m_OpenPathDalog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OpenPathDalog.Location = new System.Drawing.Point(433, 19);
            this.m_OpenPathDalog.Name = "m_OpenPathDalog";
            this.m_OpenPathDalog.Size = new System.Drawing.Size(24, 21);
            this.m_OpenPathDalog.TabIndex = 10;
            this.m_OpenPathDalog.Text = "...";
            this.m_OpenPathDalog.Click += new System.EventHandler(this.OnOpenPathDialogClick);
            // 
            // m_FilePath
            // 
            this.m_FilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FilePath.Location = new System.Drawing.Point(16, 19);
            this.m_FilePath.MaxDropDownItems = 15;
            this.m_FilePath.MaxMRUItems = 0;
            this.m_FilePath.Name = "m_FilePath";
            this.m_FilePath.Size = new System.Drawing.Size(411, 21);
            this.m_FilePath.TabIndex = 9;
            this.m_FilePath.TextChanged += new System.EventHandler(this.OnFilePathTextChanged);
            // 
            // m_GroupBox
            // 
            this.m_GroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GroupBox.Controls.Add(this.m_FilePath);
            this.m_GroupBox.Controls.Add(this.m_OpenPathDalog);
            this.m_GroupBox.Location = new System.Drawing.Point(13, 16);
            this.m_GroupBox.Name = "m_GroupBox";
            this.m_GroupBox.Size = new System.Drawing.Size(473, 55);
            this.m_GroupBox.TabIndex = 11;
            this.m_GroupBox.TabStop = false;
            this.m_GroupBox.Text = "Select Source";
            // 
            // SelectDataSourcePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_GroupBox);
            this.Name = "SelectDataSourcePage";
            this.Size = new System.Drawing.Size(500, 100);
            ((System.ComponentModel.ISupportInitialize)(this.m_FilePath)).EndInit();
            this.m_GroupBox.ResumeLayout(false);
            this.m_GroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraButton m_OpenPathDalog;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_FilePath;
        private System.Windows.Forms.GroupBox m_GroupBox;
        private System.Windows.Forms.OpenFileDialog m_OpenFileDialog;
    }
}
