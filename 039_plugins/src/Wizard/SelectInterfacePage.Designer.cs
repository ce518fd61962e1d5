namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
	using Jalvirio.Fdm.Common.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces.Enums;

    partial class SelectInterfacePage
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
            Jalvirio.Fdm.Common.BusinessEntities.OnlineCommunicationSetting onlineCommunicationSetting1 = new Jalvirio.Fdm.Common.BusinessEntities.OnlineCommunicationSetting();
            this.m_onlineSettings = new Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings.DeviceSettingsControl();
			this.m_checkBoxRepeatRead = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.m_checkBoxRepeatRead)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_onlineSettings
			// 
			this.m_onlineSettings.AutoScroll = true;
			this.m_onlineSettings.AutoScrollMinSize = new System.Drawing.Size(400, 400);
			this.m_onlineSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_onlineSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_onlineSettings.EnableDeviceTypeSelection = true;
			this.m_onlineSettings.Location = new System.Drawing.Point(0, 0);
			this.m_onlineSettings.Margin = new System.Windows.Forms.Padding(4);
			this.m_onlineSettings.Name = "m_onlineSettings";
			onlineCommunicationSetting1.BeginSummertime = new System.DateTime(0L);
			onlineCommunicationSetting1.BeginWintertime = new System.DateTime(0L);
			onlineCommunicationSetting1.DataBlock = null;
			onlineCommunicationSetting1.Settings = "0;0;0;0;0;0001-01-01T00:00:00;0001-01-01T00:00:00";
			onlineCommunicationSetting1.TimeSetting = default(Jalvirio.Fdm.Common.Interfaces.DeviceAccessService.TimeSetting);
			onlineCommunicationSetting1.TimeZone = 0;
			this.m_onlineSettings.Size = new System.Drawing.Size(400, 438);
			this.m_onlineSettings.TabIndex = 0;
			this.m_onlineSettings.IsValidChanged += new System.EventHandler<System.EventArgs>(this.OnOnlineSettingsIsValidChanged);
			// 
			// m_checkBoxRepeatRead
			// 
			this.m_checkBoxRepeatRead.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_checkBoxRepeatRead.Location = new System.Drawing.Point(13, 3);
			this.m_checkBoxRepeatRead.Name = "m_checkBoxRepeatRead";
			this.m_checkBoxRepeatRead.Size = new System.Drawing.Size(384, 15);
			this.m_checkBoxRepeatRead.TabIndex = 1;
			this.m_checkBoxRepeatRead.Text = "&Repeat readout periodically";
			this.m_checkBoxRepeatRead.UseMnemonics = true;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Controls.Add(this.m_checkBoxRepeatRead, 1, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 438);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 27);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// SelectInterfacePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(400, 430);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.m_onlineSettings);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "SelectInterfacePage";
			this.Size = new System.Drawing.Size(400, 465);
			((System.ComponentModel.ISupportInitialize)(this.m_checkBoxRepeatRead)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        private Common.SharedUserInterfaces.DeviceSettings.DeviceSettingsControl m_onlineSettings;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_checkBoxRepeatRead;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        #endregion
    }
}
