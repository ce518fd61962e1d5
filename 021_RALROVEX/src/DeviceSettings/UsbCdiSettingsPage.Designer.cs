namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    partial class UsbCdiSettingsPage
    {
        /// <summary>
        /// Verwendete Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Ressourcen explizit freigeben.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_tagLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_deviceDropDownList = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            ((System.ComponentModel.ISupportInitialize)(this.m_deviceDropDownList)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tagLabel
            // 
            this.m_tagLabel.AutoSize = true;
            this.m_tagLabel.Location = new System.Drawing.Point(3, 15);
            this.m_tagLabel.Name = "m_tagLabel";
            this.m_tagLabel.Size = new System.Drawing.Size(42, 14);
            this.m_tagLabel.TabIndex = 0;
            this.m_tagLabel.Text = "&Device:";
            // 
            // m_deviceDropDownList
            // 
            this.m_deviceDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_deviceDropDownList.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_deviceDropDownList.Location = new System.Drawing.Point(76, 11);
            this.m_deviceDropDownList.Name = "m_deviceDropDownList";
            this.m_deviceDropDownList.Size = new System.Drawing.Size(193, 21);
            this.m_deviceDropDownList.TabIndex = 0;
            // 
            // UsbCdiSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_deviceDropDownList);
            this.Controls.Add(this.m_tagLabel);
            this.Name = "UsbCdiSettingsPage";
            this.Size = new System.Drawing.Size(289, 91);
            ((System.ComponentModel.ISupportInitialize)(this.m_deviceDropDownList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Infragistics.Win.Misc.UltraLabel m_tagLabel;
        protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_deviceDropDownList;
    }
}
