namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    partial class AutomaticSettingsPage
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticSettingsPage));
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.serviceGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.serviceStartupEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.serviceStateLabel = new Infragistics.Win.Misc.UltraLabel();
            this.serviceStopButton = new Infragistics.Win.Misc.UltraButton();
            this.serviceStartButton = new Infragistics.Win.Misc.UltraButton();
            this.trayGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.trayStartupEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.trayStateLabel = new Infragistics.Win.Misc.UltraLabel();
            this.trayStopButton = new Infragistics.Win.Misc.UltraButton();
            this.trayStartButton = new Infragistics.Win.Misc.UltraButton();
            this.netIdentGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_loginName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.userLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.m_password = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.dataServerGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.dataServerHostNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.dataServerHostNameComboBox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.dataServerPortLabel = new Infragistics.Win.Misc.UltraLabel();
            this.dataServerPort = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._emailSettings = new EmailSettingsControl();
            this._batchTriggeredReadingGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._batchPort = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._batchReadoutPortLabel = new Infragistics.Win.Misc.UltraLabel();
            this._templateUpdateBehaviorGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this._createNewTemplateCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this.serviceGroupBox)).BeginInit();
            this.serviceGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serviceStartupEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trayGroupBox)).BeginInit();
            this.trayGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trayStartupEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.netIdentGroupBox)).BeginInit();
            this.netIdentGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_loginName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_password)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataServerGroupBox)).BeginInit();
            this.dataServerGroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataServerHostNameComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataServerPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._batchTriggeredReadingGroupBox)).BeginInit();
            this._batchTriggeredReadingGroupBox.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._batchPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._templateUpdateBehaviorGroupBox)).BeginInit();
            this._templateUpdateBehaviorGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._createNewTemplateCheckEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // serviceGroupBox
            // 
            resources.ApplyResources(this.serviceGroupBox, "serviceGroupBox");
            this.serviceGroupBox.Controls.Add(this.serviceStartupEditor);
            this.serviceGroupBox.Controls.Add(this.serviceStateLabel);
            this.serviceGroupBox.Controls.Add(this.serviceStopButton);
            this.serviceGroupBox.Controls.Add(this.serviceStartButton);
            this.serviceGroupBox.Name = "serviceGroupBox";
            // 
            // serviceStartupEditor
            // 
            this.serviceStartupEditor.Checked = true;
            this.serviceStartupEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.serviceStartupEditor, "serviceStartupEditor");
            this.serviceStartupEditor.Name = "serviceStartupEditor";
            this.serviceStartupEditor.BeforeCheckStateChanged += new Infragistics.Win.CheckEditor.BeforeCheckStateChangedHandler(this.serviceStartupEditor_BeforeCheckStateChanged);
            this.serviceStartupEditor.CheckedChanged += new System.EventHandler(this.serviceStartupEditor_CheckedChanged);
            // 
            // serviceStateLabel
            // 
            resources.ApplyResources(appearance4, "appearance4");
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            appearance4.ForceApplyResources = "FontData|";
            this.serviceStateLabel.Appearance = appearance4;
            resources.ApplyResources(this.serviceStateLabel, "serviceStateLabel");
            this.serviceStateLabel.Name = "serviceStateLabel";
            // 
            // serviceStopButton
            // 
            appearance5.Image = resources.GetObject("appearance5.Image");
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.serviceStopButton.Appearance = appearance5;
            resources.ApplyResources(this.serviceStopButton, "serviceStopButton");
            this.serviceStopButton.Name = "serviceStopButton";
            this.serviceStopButton.Click += new System.EventHandler(this.serviceStopButton_Click);
            // 
            // serviceStartButton
            // 
            appearance1.Image = resources.GetObject("appearance1.Image");
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.serviceStartButton.Appearance = appearance1;
            resources.ApplyResources(this.serviceStartButton, "serviceStartButton");
            this.serviceStartButton.Name = "serviceStartButton";
            this.serviceStartButton.Click += new System.EventHandler(this.serviceStartButton_Click);
            // 
            // trayGroupBox
            // 
            resources.ApplyResources(this.trayGroupBox, "trayGroupBox");
            this.trayGroupBox.Controls.Add(this.trayStartupEditor);
            this.trayGroupBox.Controls.Add(this.trayStateLabel);
            this.trayGroupBox.Controls.Add(this.trayStopButton);
            this.trayGroupBox.Controls.Add(this.trayStartButton);
            this.trayGroupBox.Name = "trayGroupBox";
            // 
            // trayStartupEditor
            // 
            this.trayStartupEditor.Checked = true;
            this.trayStartupEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.trayStartupEditor, "trayStartupEditor");
            this.trayStartupEditor.Name = "trayStartupEditor";
            this.trayStartupEditor.BeforeCheckStateChanged += new Infragistics.Win.CheckEditor.BeforeCheckStateChangedHandler(this.trayStartupEditor_BeforeCheckStateChanged);
            this.trayStartupEditor.CheckedChanged += new System.EventHandler(this.trayStartupEditor_CheckedChanged);
            // 
            // trayStateLabel
            // 
            resources.ApplyResources(appearance2, "appearance2");
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            appearance2.ForceApplyResources = "|FontData";
            this.trayStateLabel.Appearance = appearance2;
            resources.ApplyResources(this.trayStateLabel, "trayStateLabel");
            this.trayStateLabel.Name = "trayStateLabel";
            // 
            // trayStopButton
            // 
            appearance6.Image = resources.GetObject("appearance6.Image");
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.trayStopButton.Appearance = appearance6;
            resources.ApplyResources(this.trayStopButton, "trayStopButton");
            this.trayStopButton.Name = "trayStopButton";
            this.trayStopButton.Click += new System.EventHandler(this.trayStopButton_Click);
            // 
            // trayStartButton
            // 
            appearance3.Image = resources.GetObject("appearance3.Image");
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.trayStartButton.Appearance = appearance3;
            resources.ApplyResources(this.trayStartButton, "trayStartButton");
            this.trayStartButton.Name = "trayStartButton";
            this.trayStartButton.Click += new System.EventHandler(this.trayStartButton_Click);
            // 
            // netIdentGroupBox
            // 
            resources.ApplyResources(this.netIdentGroupBox, "netIdentGroupBox");
            this.netIdentGroupBox.Controls.Add(this.tableLayoutPanel1);
            this.netIdentGroupBox.Name = "netIdentGroupBox";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_loginName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.userLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.passwordLabel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_password, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_loginName
            // 
            resources.ApplyResources(this.m_loginName, "m_loginName");
            this.m_loginName.MaxLength = 64;
            this.m_loginName.Name = "m_loginName";
            // 
            // userLabel
            // 
            resources.ApplyResources(this.userLabel, "userLabel");
            this.userLabel.Name = "userLabel";
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // m_password
            // 
            resources.ApplyResources(this.m_password, "m_password");
            this.m_password.MaxLength = 64;
            this.m_password.Name = "m_password";
            this.m_password.PasswordChar = '*';
            // 
            // dataServerGroupBox
            // 
            resources.ApplyResources(this.dataServerGroupBox, "dataServerGroupBox");
            this.dataServerGroupBox.Controls.Add(this.tableLayoutPanel2);
            this.dataServerGroupBox.Name = "dataServerGroupBox";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.dataServerHostNameLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.dataServerHostNameComboBox, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.dataServerPortLabel, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.dataServerPort, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // dataServerHostNameLabel
            // 
            resources.ApplyResources(this.dataServerHostNameLabel, "dataServerHostNameLabel");
            this.dataServerHostNameLabel.Name = "dataServerHostNameLabel";
            this.dataServerHostNameLabel.Padding = new System.Drawing.Size(0, 2);
            // 
            // dataServerHostNameComboBox
            // 
            resources.ApplyResources(this.dataServerHostNameComboBox, "dataServerHostNameComboBox");
            this.dataServerHostNameComboBox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.dataServerHostNameComboBox.Name = "dataServerHostNameComboBox";
            this.dataServerHostNameComboBox.SelectionChanged += new System.EventHandler(this.DataServerHostNameComboBoxOnSelectionChanged);
            // 
            // dataServerPortLabel
            // 
            resources.ApplyResources(this.dataServerPortLabel, "dataServerPortLabel");
            this.dataServerPortLabel.Name = "dataServerPortLabel";
            this.dataServerPortLabel.Padding = new System.Drawing.Size(0, 2);
            // 
            // dataServerPort
            // 
            resources.ApplyResources(this.dataServerPort, "dataServerPort");
            this.dataServerPort.MaxValue = 65535;
            this.dataServerPort.MinValue = 0;
            this.dataServerPort.Name = "dataServerPort";
            this.dataServerPort.NullText = "8005";
            this.dataServerPort.PromptChar = ' ';
            // 
            // _emailSettings
            // 
            resources.ApplyResources(this._emailSettings, "_emailSettings");
            this._emailSettings.BackColor = System.Drawing.Color.White;
            this._emailSettings.Name = "_emailSettings";
            // 
            // _batchTriggeredReadingGroupBox
            // 
            resources.ApplyResources(this._batchTriggeredReadingGroupBox, "_batchTriggeredReadingGroupBox");
            this._batchTriggeredReadingGroupBox.Controls.Add(this.tableLayoutPanel3);
            this._batchTriggeredReadingGroupBox.Name = "_batchTriggeredReadingGroupBox";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._batchPort, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this._batchReadoutPortLabel, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _batchPort
            // 
            resources.ApplyResources(this._batchPort, "_batchPort");
            this._batchPort.MaxValue = 65535;
            this._batchPort.MinValue = 1;
            this._batchPort.Name = "_batchPort";
            this._batchPort.NullText = "8001";
            this._batchPort.PromptChar = ' ';
            // 
            // _batchReadoutPortLabel
            // 
            resources.ApplyResources(this._batchReadoutPortLabel, "_batchReadoutPortLabel");
            this._batchReadoutPortLabel.Name = "_batchReadoutPortLabel";
            // 
            // _templateUpdateBehaviorGroupBox
            // 
            resources.ApplyResources(this._templateUpdateBehaviorGroupBox, "_templateUpdateBehaviorGroupBox");
            this._templateUpdateBehaviorGroupBox.Controls.Add(this._createNewTemplateCheckEditor);
            this._templateUpdateBehaviorGroupBox.Name = "_templateUpdateBehaviorGroupBox";
            // 
            // _createNewTemplateCheckEditor
            // 
            resources.ApplyResources(this._createNewTemplateCheckEditor, "_createNewTemplateCheckEditor");
            this._createNewTemplateCheckEditor.Name = "_createNewTemplateCheckEditor";
            // 
            // AutomaticSettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._templateUpdateBehaviorGroupBox);
            this.Controls.Add(this._batchTriggeredReadingGroupBox);
            this.Controls.Add(this._emailSettings);
            this.Controls.Add(this.dataServerGroupBox);
            this.Controls.Add(this.netIdentGroupBox);
            this.Controls.Add(this.trayGroupBox);
            this.Controls.Add(this.serviceGroupBox);
            this.Name = "AutomaticSettingsPage";
            ((System.ComponentModel.ISupportInitialize)(this.serviceGroupBox)).EndInit();
            this.serviceGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.serviceStartupEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trayGroupBox)).EndInit();
            this.trayGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trayStartupEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.netIdentGroupBox)).EndInit();
            this.netIdentGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_loginName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_password)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataServerGroupBox)).EndInit();
            this.dataServerGroupBox.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataServerHostNameComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataServerPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._batchTriggeredReadingGroupBox)).EndInit();
            this._batchTriggeredReadingGroupBox.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._batchPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._templateUpdateBehaviorGroupBox)).EndInit();
            this._templateUpdateBehaviorGroupBox.ResumeLayout(false);
            this._templateUpdateBehaviorGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._createNewTemplateCheckEditor)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraGroupBox serviceGroupBox;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor serviceStartupEditor;
        private Infragistics.Win.Misc.UltraLabel serviceStateLabel;
        private Infragistics.Win.Misc.UltraButton serviceStopButton;
        private Infragistics.Win.Misc.UltraButton serviceStartButton;
        private Infragistics.Win.Misc.UltraGroupBox trayGroupBox;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor trayStartupEditor;
        private Infragistics.Win.Misc.UltraLabel trayStateLabel;
        private Infragistics.Win.Misc.UltraButton trayStopButton;
        private Infragistics.Win.Misc.UltraButton trayStartButton;
        private Infragistics.Win.Misc.UltraGroupBox netIdentGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_loginName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_password;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Label userLabel;
        private Infragistics.Win.Misc.UltraGroupBox dataServerGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Infragistics.Win.Misc.UltraLabel dataServerHostNameLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor dataServerHostNameComboBox;
        private Infragistics.Win.Misc.UltraLabel dataServerPortLabel;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor dataServerPort;
        private EmailSettingsControl _emailSettings;
        private Infragistics.Win.Misc.UltraGroupBox _batchTriggeredReadingGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor _batchPort;
        private Infragistics.Win.Misc.UltraLabel _batchReadoutPortLabel;
        private Infragistics.Win.Misc.UltraGroupBox _templateUpdateBehaviorGroupBox;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _createNewTemplateCheckEditor;
    }
}
