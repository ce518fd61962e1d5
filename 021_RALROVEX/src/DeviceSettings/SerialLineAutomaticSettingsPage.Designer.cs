using System.CodeDom.Compiler;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    partial class SerialLineAutomaticSettingsPage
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
        [GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            this.m_DeviceAddress = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._labelDeviceAddress = new Infragistics.Win.Misc.UltraLabel();
            this.m_enableReadoutPC = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_clientIdentifier = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_clientIdentifierLabel = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).BeginInit();
            this.SuspendLayout();

            // 
            // m_DeviceAddress
            // 
            this.m_DeviceAddress.Location = new System.Drawing.Point(113, 8);
            this.m_DeviceAddress.MaxValue = 255;
            this.m_DeviceAddress.MinValue = 0;
            this.m_DeviceAddress.Name = "m_DeviceAddress";
            this.m_DeviceAddress.PromptChar = ' ';
            this.m_DeviceAddress.Size = new System.Drawing.Size(70, 21);
            this.m_DeviceAddress.TabIndex = 6;
            this.m_DeviceAddress.Value = 1;
            
            this.m_DeviceAddress.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);

            //
            // _labelDeviceAddress
            // 
            this._labelDeviceAddress.AutoSize = true;
            this._labelDeviceAddress.Location = new System.Drawing.Point(3, 12);
            this._labelDeviceAddress.Name = "_labelDeviceAddress";
            this._labelDeviceAddress.Size = new System.Drawing.Size(87, 14);
            this._labelDeviceAddress.TabIndex = 5;
            this._labelDeviceAddress.Text = "Device &Address:";
            // 
            // m_enableReadoutPC
            // 
            this.m_enableReadoutPC.Location = new System.Drawing.Point(6, 50);
            this.m_enableReadoutPC.Name = "m_enableReadoutPC";
            this.m_enableReadoutPC.Size = new System.Drawing.Size(334, 20);
            this.m_enableReadoutPC.TabIndex = 20;
            this.m_enableReadoutPC.Text = "The device is read out by more than one Reporting Software";

            this.m_enableReadoutPC.CheckedChanged += new System.EventHandler(this.EnableReadoutPcCheckedChanged);

            // 
            // m_clientIdentifier
            // 
            this.m_clientIdentifier.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_clientIdentifier.Location = new System.Drawing.Point(113, 72);
            this.m_clientIdentifier.Name = "m_clientIdentifier";
            this.m_clientIdentifier.Size = new System.Drawing.Size(70, 21);
            this.m_clientIdentifier.TabIndex = 22;
            // 
            // m_clientIdentifierLabel
            // 
            this.m_clientIdentifierLabel.AutoSize = true;
            this.m_clientIdentifierLabel.Location = new System.Drawing.Point(6, 76);
            this.m_clientIdentifierLabel.Name = "m_clientIdentifierLabel";
            this.m_clientIdentifierLabel.Size = new System.Drawing.Size(72, 14);
            this.m_clientIdentifierLabel.TabIndex = 21;
            this.m_clientIdentifierLabel.Text = "Read out PC:";

            //
            // SerialLineAutomaticSettingsPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_clientIdentifier);
            this.Controls.Add(this.m_clientIdentifierLabel);
            this.Controls.Add(this.m_enableReadoutPC);
            this.Controls.Add(this.m_DeviceAddress);
            this.Controls.Add(this._labelDeviceAddress);
            this.Name = "SerialLineAutomaticSettingsPage";
            this.Size = new System.Drawing.Size(343, 229);

            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected Infragistics.Win.UltraWinEditors.UltraNumericEditor m_DeviceAddress;
        protected Infragistics.Win.Misc.UltraLabel _labelDeviceAddress;
        protected Infragistics.Win.UltraWinEditors.UltraCheckEditor m_enableReadoutPC;
        protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_clientIdentifier;
        protected Infragistics.Win.Misc.UltraLabel m_clientIdentifierLabel;
    }

}
