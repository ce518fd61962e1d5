using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.TimeZoneManager.TimeZoneHelper;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Infragistics.Win;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    partial class UsBSettingsPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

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
            this.label2 = new System.Windows.Forms.Label();
            this.m_DeviceAddress = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_clientIdentifierLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_clientIdentifier = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_enableReadoutPC = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).BeginInit();
            this.SuspendLayout();
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Device &Address:";
            // m_DeviceAddress
            this.m_DeviceAddress.Location = new System.Drawing.Point(124, 10);
            this.m_DeviceAddress.MaxValue = ((object)(255));
            this.m_DeviceAddress.MinValue = ((object)(0));
            this.m_DeviceAddress.Name = "m_DeviceAddress";
            this.m_DeviceAddress.PromptChar = ' ';
            this.m_DeviceAddress.Size = new System.Drawing.Size(70, 21);
            this.m_DeviceAddress.TabIndex = 1;
            this.m_DeviceAddress.Value = ((object)(1));
            this.m_DeviceAddress.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
            // m_clientIdentifierLabel
            this.m_clientIdentifierLabel.AutoSize = true;
            this.m_clientIdentifierLabel.Location = new System.Drawing.Point(13, 67);
            this.m_clientIdentifierLabel.Name = "m_clientIdentifierLabel";
            this.m_clientIdentifierLabel.Size = new System.Drawing.Size(72, 14);
            this.m_clientIdentifierLabel.TabIndex = 3;
            this.m_clientIdentifierLabel.Text = "Read out PC:";
            // m_clientIdentifier
            this.m_clientIdentifier.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.m_clientIdentifier.Location = new System.Drawing.Point(124, 63);
            this.m_clientIdentifier.Name = "m_clientIdentifier";
            this.m_clientIdentifier.Size = new System.Drawing.Size(70, 21);
            this.m_clientIdentifier.TabIndex = 4;
            // m_enableReadoutPC
            this.m_enableReadoutPC.Location = new System.Drawing.Point(13, 37);
            this.m_enableReadoutPC.Name = "m_enableReadoutPC";
            this.m_enableReadoutPC.Size = new System.Drawing.Size(334, 20);
            this.m_enableReadoutPC.TabIndex = 2;
            this.m_enableReadoutPC.Text = "The device is read out by more than one Reporting Software";
            this.m_enableReadoutPC.CheckedChanged += new EventHandler(EnableReadoutPcCheckedChanged);
            // UsBSettingsPage
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_enableReadoutPC);
            this.Controls.Add(this.m_clientIdentifier);
            this.Controls.Add(this.m_clientIdentifierLabel);
            this.Controls.Add(this.m_DeviceAddress);
            this.Controls.Add(this.label2);
            this.Name = "UsBSettingsPage";
            this.Size = new System.Drawing.Size(350, 112);
            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label2;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_DeviceAddress;
        private Infragistics.Win.Misc.UltraLabel m_clientIdentifierLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_clientIdentifier;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_enableReadoutPC;
    }
}
