namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    partial class DeviceSettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_settingsTypeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_PageHost = new System.Windows.Forms.Panel();
            this._sourceGroupBox = new System.Windows.Forms.GroupBox();
            this._automaticDeviceDetection = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._sourceLabel = new Infragistics.Win.Misc.UltraLabel();
            this._source = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_deviceTypeultraLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_deviceTypeUltraComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_SettingsType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._settingsGroupBox = new System.Windows.Forms.GroupBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._sourceGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._automaticDeviceDetection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._source)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_deviceTypeUltraComboEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SettingsType)).BeginInit();
            this._settingsGroupBox.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_settingsTypeLabel
            // 
            this.m_settingsTypeLabel.AutoSize = true;
            this.m_settingsTypeLabel.Location = new System.Drawing.Point(10, 23);
            this.m_settingsTypeLabel.Name = "m_settingsTypeLabel";
            this.m_settingsTypeLabel.Size = new System.Drawing.Size(51, 14);
            this.m_settingsTypeLabel.TabIndex = 0;
            this.m_settingsTypeLabel.Text = "&Interface:";
            // 
            // m_PageHost
            // 
            this.m_PageHost.AutoScroll = true;
            this.m_PageHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PageHost.Location = new System.Drawing.Point(3, 16);
            this.m_PageHost.Name = "m_PageHost";
            this.m_PageHost.Size = new System.Drawing.Size(388, 162);
            this.m_PageHost.TabIndex = 0;
            // 
            // _sourceGroupBox
            // 
            this._sourceGroupBox.Controls.Add(this._automaticDeviceDetection);
            this._sourceGroupBox.Controls.Add(this._sourceLabel);
            this._sourceGroupBox.Controls.Add(this._source);
            this._sourceGroupBox.Controls.Add(this.m_deviceTypeultraLabel);
            this._sourceGroupBox.Controls.Add(this.m_deviceTypeUltraComboEditor);
            this._sourceGroupBox.Controls.Add(this.m_SettingsType);
            this._sourceGroupBox.Controls.Add(this.m_settingsTypeLabel);
            this._sourceGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sourceGroupBox.Location = new System.Drawing.Point(3, 3);
            this._sourceGroupBox.Name = "_sourceGroupBox";
            this._sourceGroupBox.Size = new System.Drawing.Size(394, 174);
            this._sourceGroupBox.TabIndex = 0;
            this._sourceGroupBox.TabStop = false;
            this._sourceGroupBox.Text = "Select Source";
            // 
            // _automaticDeviceDetection
            // 
            this._automaticDeviceDetection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._automaticDeviceDetection.Location = new System.Drawing.Point(10, 99);
            this._automaticDeviceDetection.Name = "_automaticDeviceDetection";
            this._automaticDeviceDetection.Size = new System.Drawing.Size(378, 20);
            this._automaticDeviceDetection.TabIndex = 4;
            this._automaticDeviceDetection.Text = "Automatic device detection";
            this._automaticDeviceDetection.CheckedChanged += new System.EventHandler(this.OnAutomaticDeviceDetectionCheckedChanged);
            // 
            // _sourceLabel
            // 
            this._sourceLabel.AutoSize = true;
            this._sourceLabel.Location = new System.Drawing.Point(10, 62);
            this._sourceLabel.Name = "_sourceLabel";
            this._sourceLabel.Size = new System.Drawing.Size(43, 14);
            this._sourceLabel.TabIndex = 2;
            this._sourceLabel.Text = "&Source:";
            // 
            // _source
            // 
            this._source.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._source.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._source.Location = new System.Drawing.Point(103, 58);
            this._source.Name = "_source";
            this._source.Size = new System.Drawing.Size(285, 21);
            this._source.TabIndex = 3;
            this._source.ValueChanged += new System.EventHandler(this.OnMemorySourceValueChanged);
            // 
            // m_deviceTypeultraLabel
            // 
            this.m_deviceTypeultraLabel.AutoSize = true;
            this.m_deviceTypeultraLabel.Location = new System.Drawing.Point(10, 141);
            this.m_deviceTypeultraLabel.Name = "m_deviceTypeultraLabel";
            this.m_deviceTypeultraLabel.Size = new System.Drawing.Size(70, 14);
            this.m_deviceTypeultraLabel.TabIndex = 5;
            this.m_deviceTypeultraLabel.Text = "Device &Type:";
            // 
            // m_deviceTypeUltraComboEditor
            // 
            this.m_deviceTypeUltraComboEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_deviceTypeUltraComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_deviceTypeUltraComboEditor.Location = new System.Drawing.Point(103, 137);
            this.m_deviceTypeUltraComboEditor.Name = "m_deviceTypeUltraComboEditor";
            this.m_deviceTypeUltraComboEditor.Size = new System.Drawing.Size(285, 21);
            this.m_deviceTypeUltraComboEditor.TabIndex = 6;
            // 
            // m_SettingsType
            // 
            this.m_SettingsType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SettingsType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_SettingsType.Location = new System.Drawing.Point(103, 19);
            this.m_SettingsType.Name = "m_SettingsType";
            this.m_SettingsType.Size = new System.Drawing.Size(285, 21);
            this.m_SettingsType.TabIndex = 1;
            // 
            // _settingsGroupBox
            // 
            this._settingsGroupBox.Controls.Add(this.m_PageHost);
            this._settingsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._settingsGroupBox.Location = new System.Drawing.Point(3, 183);
            this._settingsGroupBox.Name = "_settingsGroupBox";
            this._settingsGroupBox.Size = new System.Drawing.Size(394, 181);
            this._settingsGroupBox.TabIndex = 1;
            this._settingsGroupBox.TabStop = false;
            this._settingsGroupBox.Text = "Settings";
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 1;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._sourceGroupBox, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._settingsGroupBox, 0, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 2;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(400, 367);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // DeviceSettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "DeviceSettingsControl";
            this.Size = new System.Drawing.Size(400, 367);
            this._sourceGroupBox.ResumeLayout(false);
            this._sourceGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._automaticDeviceDetection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._source)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_deviceTypeUltraComboEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SettingsType)).EndInit();
            this._settingsGroupBox.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraLabel m_settingsTypeLabel;
        private System.Windows.Forms.Panel m_PageHost;
        private System.Windows.Forms.GroupBox _sourceGroupBox;
        private System.Windows.Forms.GroupBox _settingsGroupBox;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_SettingsType;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_deviceTypeUltraComboEditor;
        private Infragistics.Win.Misc.UltraLabel m_deviceTypeultraLabel;
        private Infragistics.Win.Misc.UltraLabel _sourceLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _source;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _automaticDeviceDetection;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    }
}
