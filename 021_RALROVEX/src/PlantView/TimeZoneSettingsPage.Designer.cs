using System.Windows.Forms;
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    partial class TimeZoneSettingsPage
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
            this.m_ultraGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.m_wintertimePicker = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.m_summertimePicker = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.m_beginWintertimeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_beginSummertimeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_enableManual = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_timeZoneList = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_radioButtonOther = new System.Windows.Forms.RadioButton();
            this.m_radioButtonDevice = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_ultraGroupBox)).BeginInit();
            this.m_ultraGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_wintertimePicker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_summertimePicker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_timeZoneList)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ultraGroupBox
            // 
            this.m_ultraGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ultraGroupBox.Controls.Add(this.m_wintertimePicker);
            this.m_ultraGroupBox.Controls.Add(this.m_summertimePicker);
            this.m_ultraGroupBox.Controls.Add(this.m_beginWintertimeLabel);
            this.m_ultraGroupBox.Controls.Add(this.m_beginSummertimeLabel);
            this.m_ultraGroupBox.Controls.Add(this.m_enableManual);
            this.m_ultraGroupBox.Controls.Add(this.m_timeZoneList);
            this.m_ultraGroupBox.Controls.Add(this.m_radioButtonOther);
            this.m_ultraGroupBox.Controls.Add(this.m_radioButtonDevice);
            this.m_ultraGroupBox.Location = new System.Drawing.Point(7, 4);
            this.m_ultraGroupBox.Name = "m_ultraGroupBox";
            this.m_ultraGroupBox.Size = new System.Drawing.Size(381, 243);
            this.m_ultraGroupBox.TabIndex = 0;
            this.m_ultraGroupBox.Text = "Time setting (placeholder)";
            // 
            // m_wintertimePicker
            // 
            this.m_wintertimePicker.CustomFormat = "g";
            this.m_wintertimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_wintertimePicker.JumpToNextFieldOnEdition = true;
            this.m_wintertimePicker.Location = new System.Drawing.Point(190, 166);
            this.m_wintertimePicker.Name = "m_wintertimePicker";
            this.m_wintertimePicker.Size = new System.Drawing.Size(176, 20);
            this.m_wintertimePicker.TabIndex = 7;
            // 
            // m_summertimePicker
            // 
            this.m_summertimePicker.CustomFormat = "g";
            this.m_summertimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_summertimePicker.JumpToNextFieldOnEdition = true;
            this.m_summertimePicker.Location = new System.Drawing.Point(190, 134);
            this.m_summertimePicker.Name = "m_summertimePicker";
            this.m_summertimePicker.Size = new System.Drawing.Size(176, 20);
            this.m_summertimePicker.TabIndex = 5;
            // 
            // m_beginWintertimeLabel
            // 
            this.m_beginWintertimeLabel.AutoSize = true;
            this.m_beginWintertimeLabel.Location = new System.Drawing.Point(33, 171);
            this.m_beginWintertimeLabel.Name = "m_beginWintertimeLabel";
            this.m_beginWintertimeLabel.Size = new System.Drawing.Size(91, 14);
            this.m_beginWintertimeLabel.TabIndex = 6;
            this.m_beginWintertimeLabel.Text = "Begin wintertime:";
            // 
            // m_beginSummertimeLabel
            // 
            this.m_beginSummertimeLabel.AutoSize = true;
            this.m_beginSummertimeLabel.Location = new System.Drawing.Point(33, 139);
            this.m_beginSummertimeLabel.Name = "m_beginSummertimeLabel";
            this.m_beginSummertimeLabel.Size = new System.Drawing.Size(102, 14);
            this.m_beginSummertimeLabel.TabIndex = 4;
            this.m_beginSummertimeLabel.Text = "Begin summertime:";
            // 
            // m_enableManual
            // 
            this.m_enableManual.Location = new System.Drawing.Point(33, 112);
            this.m_enableManual.Name = "m_enableManual";
            this.m_enableManual.Size = new System.Drawing.Size(277, 20);
            this.m_enableManual.TabIndex = 3;
            this.m_enableManual.Text = "Manually (placeholder)";
            this.m_enableManual.CheckedChanged += new System.EventHandler(this.OnEnableManuallyCheckedChanged);
            // 
            // m_timeZoneList
            // 
            this.m_timeZoneList.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_timeZoneList.Location = new System.Drawing.Point(33, 75);
            this.m_timeZoneList.Name = "m_timeZoneList";
            this.m_timeZoneList.Size = new System.Drawing.Size(333, 21);
            this.m_timeZoneList.TabIndex = 2;
            // 
            // m_radioButtonOther
            // 
            this.m_radioButtonOther.AutoSize = true;
            this.m_radioButtonOther.Location = new System.Drawing.Point(14, 52);
            this.m_radioButtonOther.Name = "m_radioButtonOther";
            this.m_radioButtonOther.Size = new System.Drawing.Size(115, 17);
            this.m_radioButtonOther.TabIndex = 1;
            this.m_radioButtonOther.TabStop = true;
            this.m_radioButtonOther.Text = "Other (placeholder)";
            this.m_radioButtonOther.UseVisualStyleBackColor = true;
            this.m_radioButtonOther.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
            // 
            // m_radioButtonDevice
            // 
            this.m_radioButtonDevice.AutoSize = true;
            this.m_radioButtonDevice.Location = new System.Drawing.Point(14, 29);
            this.m_radioButtonDevice.Name = "m_radioButtonDevice";
            this.m_radioButtonDevice.Size = new System.Drawing.Size(145, 17);
            this.m_radioButtonDevice.TabIndex = 0;
            this.m_radioButtonDevice.TabStop = true;
            this.m_radioButtonDevice.Text = "Device time (placeholder)";
            this.m_radioButtonDevice.UseVisualStyleBackColor = true;
            this.m_radioButtonDevice.CheckedChanged += new System.EventHandler(this.OnRadioButtonCheckedChanged);
            // 
            // TimeZoneSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ultraGroupBox);
            this.Name = "TimeZoneSettingsPage";
            this.Size = new System.Drawing.Size(396, 250);
            ((System.ComponentModel.ISupportInitialize)(this.m_ultraGroupBox)).EndInit();
            this.m_ultraGroupBox.ResumeLayout(false);
            this.m_ultraGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_wintertimePicker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_summertimePicker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_timeZoneList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraGroupBox m_ultraGroupBox;
        private Infragistics.Win.Misc.UltraLabel m_beginWintertimeLabel;
        private Infragistics.Win.Misc.UltraLabel m_beginSummertimeLabel;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_enableManual;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_timeZoneList;
        private RadioButton m_radioButtonOther;
        private RadioButton m_radioButtonDevice;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_wintertimePicker;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_summertimePicker;
    }
}
