using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    public partial class OracleConfigurationUserControl : UserControl
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private IContainer components;

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_labelHost = new Infragistics.Win.Misc.UltraLabel();
            this.m_textBoxHost = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._reportingGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this._reportingTestInfoLabel = new Infragistics.Win.Misc.UltraLabel();
            this._reportingTestButton = new Infragistics.Win.Misc.UltraButton();
            this._tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._reportingServerLabel = new Infragistics.Win.Misc.UltraLabel();
            this._reportingPortLabel = new Infragistics.Win.Misc.UltraLabel();
            this._reportingServerWarningPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this._reportingServerTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._reportingPortNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._reportingReadonlyUserNameWarningPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this._reportingReadonlyUserNameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._reportingReadonlyUserPasswordTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._reportingReadonlyUserNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this._reportingReadonlyUserPasswordLabel = new Infragistics.Win.Misc.UltraLabel();
            this._reportingReadonlyUserPasswordWarningPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_labelUserNameWarning = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_labelPasswordWarning = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_textBoxPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_labelPassword = new Infragistics.Win.Misc.UltraLabel();
            this.m_textBoxUserName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_labelUsername = new Infragistics.Win.Misc.UltraLabel();
            this.m_groupBoxConnection = new Infragistics.Win.Misc.UltraGroupBox();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_labelSidWarning = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_labelPortWarning = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_textBoxPort = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_labelSid = new Infragistics.Win.Misc.UltraLabel();
            this.m_labelHostWarning = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_textBoxSid = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_labelPort = new Infragistics.Win.Misc.UltraLabel();
            this.m_testButton = new Infragistics.Win.Misc.UltraButton();
            this.m_labelTestInfo = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxHost)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingGroupBox)).BeginInit();
            this._reportingGroupBox.SuspendLayout();
            this._tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._reportingServerTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingPortNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingReadonlyUserNameTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingReadonlyUserPasswordTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxUserName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupBoxConnection)).BeginInit();
            this.m_groupBoxConnection.SuspendLayout();
            this._tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxSid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_labelHost
            // 
            this.m_labelHost.AutoSize = true;
            this.m_labelHost.Location = new System.Drawing.Point(3, 6);
            this.m_labelHost.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_labelHost.Name = "m_labelHost";
            this.m_labelHost.Size = new System.Drawing.Size(31, 14);
            this.m_labelHost.TabIndex = 0;
            this.m_labelHost.Text = "&Host:";
            // 
            // m_textBoxHost
            // 
            this.m_textBoxHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_textBoxHost.Location = new System.Drawing.Point(73, 3);
            this.m_textBoxHost.Name = "m_textBoxHost";
            this.m_textBoxHost.Size = new System.Drawing.Size(132, 21);
            this.m_textBoxHost.TabIndex = 1;
            this.m_textBoxHost.TextChanged += new System.EventHandler(this.OnTextBoxHostTextChanged);
            // 
            // _reportingGroupBox
            // 
            this._reportingGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this._reportingGroupBox.Controls.Add(this._reportingTestInfoLabel);
            this._reportingGroupBox.Controls.Add(this._reportingTestButton);
            this._reportingGroupBox.Controls.Add(this._tableLayoutPanel2);
            this._reportingGroupBox.Location = new System.Drawing.Point(3, 203);
            this._reportingGroupBox.Name = "_reportingGroupBox";
            this._reportingGroupBox.Size = new System.Drawing.Size(424, 155);
            this._reportingGroupBox.TabIndex = 2;
            this._reportingGroupBox.Text = "Reporting";
            // 
            // _reportingTestInfoLabel
            // 
            this._reportingTestInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._reportingTestInfoLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._reportingTestInfoLabel.Location = new System.Drawing.Point(88, 109);
            this._reportingTestInfoLabel.Name = "_reportingTestInfoLabel";
            this._reportingTestInfoLabel.Size = new System.Drawing.Size(330, 38);
            this._reportingTestInfoLabel.TabIndex = 3;
            // 
            // _reportingTestButton
            // 
            this._reportingTestButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._reportingTestButton.Location = new System.Drawing.Point(6, 106);
            this._reportingTestButton.Name = "_reportingTestButton";
            this._reportingTestButton.Size = new System.Drawing.Size(75, 23);
            this._reportingTestButton.TabIndex = 2;
            this._reportingTestButton.Text = "Test";
            this._reportingTestButton.Click += new System.EventHandler(this.ReportingTestButtonOnClick);
            // 
            // _tableLayoutPanel2
            // 
            this._tableLayoutPanel2.ColumnCount = 6;
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.Controls.Add(this._reportingServerLabel, 0, 0);
            this._tableLayoutPanel2.Controls.Add(this._reportingPortLabel, 3, 0);
            this._tableLayoutPanel2.Controls.Add(this._reportingServerWarningPictureBox, 2, 0);
            this._tableLayoutPanel2.Controls.Add(this._reportingServerTextEditor, 1, 0);
            this._tableLayoutPanel2.Controls.Add(this._reportingPortNumericEditor, 4, 0);
            this._tableLayoutPanel2.Controls.Add(this._reportingReadonlyUserNameWarningPictureBox, 2, 1);
            this._tableLayoutPanel2.Controls.Add(this._reportingReadonlyUserNameTextEditor, 1, 1);
            this._tableLayoutPanel2.Controls.Add(this._reportingReadonlyUserPasswordTextEditor, 4, 1);
            this._tableLayoutPanel2.Controls.Add(this._reportingReadonlyUserNameLabel, 0, 1);
            this._tableLayoutPanel2.Controls.Add(this._reportingReadonlyUserPasswordLabel, 3, 1);
            this._tableLayoutPanel2.Controls.Add(this._reportingReadonlyUserPasswordWarningPictureBox, 5, 1);
            this._tableLayoutPanel2.Location = new System.Drawing.Point(6, 27);
            this._tableLayoutPanel2.Name = "_tableLayoutPanel2";
            this._tableLayoutPanel2.RowCount = 2;
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel2.Size = new System.Drawing.Size(412, 60);
            this._tableLayoutPanel2.TabIndex = 1;
            // 
            // _reportingServerLabel
            // 
            this._reportingServerLabel.AutoSize = true;
            this._reportingServerLabel.Location = new System.Drawing.Point(3, 3);
            this._reportingServerLabel.Name = "_reportingServerLabel";
            this._reportingServerLabel.Size = new System.Drawing.Size(41, 14);
            this._reportingServerLabel.TabIndex = 0;
            this._reportingServerLabel.Text = "Server:";
            // 
            // _reportingPortLabel
            // 
            this._reportingPortLabel.AutoSize = true;
            this._reportingPortLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._reportingPortLabel.Location = new System.Drawing.Point(236, 3);
            this._reportingPortLabel.Name = "_reportingPortLabel";
            this._reportingPortLabel.Size = new System.Drawing.Size(70, 14);
            this._reportingPortLabel.TabIndex = 3;
            this._reportingPortLabel.Text = "Port number:";
            // 
            // _reportingServerWarningPictureBox
            // 
            this._reportingServerWarningPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this._reportingServerWarningPictureBox.Location = new System.Drawing.Point(212, 3);
            this._reportingServerWarningPictureBox.Name = "_reportingServerWarningPictureBox";
            this._reportingServerWarningPictureBox.Size = new System.Drawing.Size(18, 22);
            this._reportingServerWarningPictureBox.TabIndex = 2;
            // 
            // _reportingServerTextEditor
            // 
            this._reportingServerTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reportingServerTextEditor.Location = new System.Drawing.Point(95, 3);
            this._reportingServerTextEditor.Name = "_reportingServerTextEditor";
            this._reportingServerTextEditor.Size = new System.Drawing.Size(111, 21);
            this._reportingServerTextEditor.TabIndex = 1;
            this._reportingServerTextEditor.TextChanged += new System.EventHandler(this.ReportingServerTextEditorOnTextChanged);
            // 
            // _reportingPortNumericEditor
            // 
            this._reportingPortNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reportingPortNumericEditor.Location = new System.Drawing.Point(312, 3);
            this._reportingPortNumericEditor.MaxValue = 65535;
            this._reportingPortNumericEditor.MinValue = 0;
            this._reportingPortNumericEditor.Name = "_reportingPortNumericEditor";
            this._reportingPortNumericEditor.PromptChar = ' ';
            this._reportingPortNumericEditor.Size = new System.Drawing.Size(72, 21);
            this._reportingPortNumericEditor.TabIndex = 4;
            this._reportingPortNumericEditor.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
            // 
            // _reportingReadonlyUserNameWarningPictureBox
            // 
            this._reportingReadonlyUserNameWarningPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this._reportingReadonlyUserNameWarningPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._reportingReadonlyUserNameWarningPictureBox.Location = new System.Drawing.Point(212, 31);
            this._reportingReadonlyUserNameWarningPictureBox.Name = "_reportingReadonlyUserNameWarningPictureBox";
            this._reportingReadonlyUserNameWarningPictureBox.Size = new System.Drawing.Size(18, 22);
            this._reportingReadonlyUserNameWarningPictureBox.TabIndex = 7;
            // 
            // _reportingReadonlyUserNameTextEditor
            // 
            this._reportingReadonlyUserNameTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reportingReadonlyUserNameTextEditor.Location = new System.Drawing.Point(95, 31);
            this._reportingReadonlyUserNameTextEditor.Name = "_reportingReadonlyUserNameTextEditor";
            this._reportingReadonlyUserNameTextEditor.Size = new System.Drawing.Size(111, 21);
            this._reportingReadonlyUserNameTextEditor.TabIndex = 6;
            this._reportingReadonlyUserNameTextEditor.Text = "?";
            this._reportingReadonlyUserNameTextEditor.TextChanged += new System.EventHandler(this.ReportingReadonlyUserNameTextEditorOnTextChanged);
            // 
            // _reportingReadonlyUserPasswordTextEditor
            // 
            this._reportingReadonlyUserPasswordTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reportingReadonlyUserPasswordTextEditor.Location = new System.Drawing.Point(312, 31);
            this._reportingReadonlyUserPasswordTextEditor.Name = "_reportingReadonlyUserPasswordTextEditor";
            this._reportingReadonlyUserPasswordTextEditor.PasswordChar = '*';
            this._reportingReadonlyUserPasswordTextEditor.Size = new System.Drawing.Size(72, 21);
            this._reportingReadonlyUserPasswordTextEditor.TabIndex = 9;
            this._reportingReadonlyUserPasswordTextEditor.Text = "?";
            // 
            // _reportingReadonlyUserNameLabel
            // 
            this._reportingReadonlyUserNameLabel.AutoSize = true;
            this._reportingReadonlyUserNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._reportingReadonlyUserNameLabel.Location = new System.Drawing.Point(3, 31);
            this._reportingReadonlyUserNameLabel.Name = "_reportingReadonlyUserNameLabel";
            this._reportingReadonlyUserNameLabel.Size = new System.Drawing.Size(86, 14);
            this._reportingReadonlyUserNameLabel.TabIndex = 5;
            this._reportingReadonlyUserNameLabel.Text = "Read-only User:";
            // 
            // _reportingReadonlyUserPasswordLabel
            // 
            this._reportingReadonlyUserPasswordLabel.AutoSize = true;
            this._reportingReadonlyUserPasswordLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._reportingReadonlyUserPasswordLabel.Location = new System.Drawing.Point(236, 31);
            this._reportingReadonlyUserPasswordLabel.Name = "_reportingReadonlyUserPasswordLabel";
            this._reportingReadonlyUserPasswordLabel.Size = new System.Drawing.Size(57, 14);
            this._reportingReadonlyUserPasswordLabel.TabIndex = 8;
            this._reportingReadonlyUserPasswordLabel.Text = "Password:";
            // 
            // _reportingReadonlyUserPasswordWarningPictureBox
            // 
            this._reportingReadonlyUserPasswordWarningPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this._reportingReadonlyUserPasswordWarningPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._reportingReadonlyUserPasswordWarningPictureBox.Location = new System.Drawing.Point(390, 31);
            this._reportingReadonlyUserPasswordWarningPictureBox.Name = "_reportingReadonlyUserPasswordWarningPictureBox";
            this._reportingReadonlyUserPasswordWarningPictureBox.Size = new System.Drawing.Size(19, 22);
            this._reportingReadonlyUserPasswordWarningPictureBox.TabIndex = 10;
            // 
            // m_labelUserNameWarning
            // 
            this.m_labelUserNameWarning.BorderShadowColor = System.Drawing.Color.Empty;
            this.m_labelUserNameWarning.Location = new System.Drawing.Point(211, 59);
            this.m_labelUserNameWarning.Name = "m_labelUserNameWarning";
            this.m_labelUserNameWarning.Size = new System.Drawing.Size(18, 24);
            this.m_labelUserNameWarning.TabIndex = 11;
            // 
            // m_labelPasswordWarning
            // 
            this.m_labelPasswordWarning.BorderShadowColor = System.Drawing.Color.Empty;
            this.m_labelPasswordWarning.Location = new System.Drawing.Point(390, 59);
            this.m_labelPasswordWarning.Name = "m_labelPasswordWarning";
            this.m_labelPasswordWarning.Size = new System.Drawing.Size(19, 24);
            this.m_labelPasswordWarning.TabIndex = 14;
            // 
            // m_textBoxPassword
            // 
            this.m_textBoxPassword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_textBoxPassword.Location = new System.Drawing.Point(298, 59);
            this.m_textBoxPassword.Name = "m_textBoxPassword";
            this.m_textBoxPassword.PasswordChar = '*';
            this.m_textBoxPassword.Size = new System.Drawing.Size(86, 21);
            this.m_textBoxPassword.TabIndex = 13;
            this.m_textBoxPassword.Text = "?";
            this.m_textBoxPassword.TextChanged += new System.EventHandler(this.OnTextBoxPasswordTextChanged);
            // 
            // m_labelPassword
            // 
            this.m_labelPassword.AutoSize = true;
            this.m_labelPassword.Location = new System.Drawing.Point(235, 62);
            this.m_labelPassword.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_labelPassword.Name = "m_labelPassword";
            this.m_labelPassword.Size = new System.Drawing.Size(57, 14);
            this.m_labelPassword.TabIndex = 12;
            this.m_labelPassword.Text = "P&assword:";
            // 
            // m_textBoxUserName
            // 
            this.m_textBoxUserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_textBoxUserName.Location = new System.Drawing.Point(73, 59);
            this.m_textBoxUserName.Name = "m_textBoxUserName";
            this.m_textBoxUserName.Size = new System.Drawing.Size(132, 21);
            this.m_textBoxUserName.TabIndex = 10;
            this.m_textBoxUserName.Text = "?";
            this.m_textBoxUserName.TextChanged += new System.EventHandler(this.OnTextBoxUserNameTextChanged);
            // 
            // m_labelUsername
            // 
            this.m_labelUsername.AutoSize = true;
            this.m_labelUsername.Location = new System.Drawing.Point(3, 62);
            this.m_labelUsername.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_labelUsername.Name = "m_labelUsername";
            this.m_labelUsername.Size = new System.Drawing.Size(64, 14);
            this.m_labelUsername.TabIndex = 9;
            this.m_labelUsername.Text = "User &Name:";
            // 
            // m_groupBoxConnection
            // 
            this.m_groupBoxConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.m_groupBoxConnection.Controls.Add(this._tableLayoutPanel1);
            this.m_groupBoxConnection.Controls.Add(this.m_testButton);
            this.m_groupBoxConnection.Location = new System.Drawing.Point(3, 3);
            this.m_groupBoxConnection.Name = "m_groupBoxConnection";
            this.m_groupBoxConnection.Size = new System.Drawing.Size(424, 182);
            this.m_groupBoxConnection.TabIndex = 0;
            this.m_groupBoxConnection.Text = "Connection";
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.ColumnCount = 6;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel1.Controls.Add(this.m_labelHost, 0, 0);
            this._tableLayoutPanel1.Controls.Add(this.m_labelSidWarning, 2, 1);
            this._tableLayoutPanel1.Controls.Add(this.m_labelUserNameWarning, 2, 2);
            this._tableLayoutPanel1.Controls.Add(this.m_textBoxHost, 1, 0);
            this._tableLayoutPanel1.Controls.Add(this.m_labelPasswordWarning, 5, 2);
            this._tableLayoutPanel1.Controls.Add(this.m_labelPortWarning, 5, 0);
            this._tableLayoutPanel1.Controls.Add(this.m_textBoxPort, 4, 0);
            this._tableLayoutPanel1.Controls.Add(this.m_textBoxPassword, 4, 2);
            this._tableLayoutPanel1.Controls.Add(this.m_labelSid, 0, 1);
            this._tableLayoutPanel1.Controls.Add(this.m_labelPassword, 3, 2);
            this._tableLayoutPanel1.Controls.Add(this.m_labelHostWarning, 2, 0);
            this._tableLayoutPanel1.Controls.Add(this.m_textBoxUserName, 1, 2);
            this._tableLayoutPanel1.Controls.Add(this.m_textBoxSid, 1, 1);
            this._tableLayoutPanel1.Controls.Add(this.m_labelUsername, 0, 2);
            this._tableLayoutPanel1.Controls.Add(this.m_labelPort, 3, 0);
            this._tableLayoutPanel1.Location = new System.Drawing.Point(6, 25);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 3;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(412, 89);
            this._tableLayoutPanel1.TabIndex = 0;
            // 
            // m_labelSidWarning
            // 
            this.m_labelSidWarning.BorderShadowColor = System.Drawing.Color.Empty;
            this.m_labelSidWarning.Location = new System.Drawing.Point(211, 31);
            this.m_labelSidWarning.Name = "m_labelSidWarning";
            this.m_labelSidWarning.Size = new System.Drawing.Size(18, 22);
            this.m_labelSidWarning.TabIndex = 8;
            // 
            // m_labelPortWarning
            // 
            this.m_labelPortWarning.BorderShadowColor = System.Drawing.Color.Empty;
            this.m_labelPortWarning.Location = new System.Drawing.Point(390, 3);
            this.m_labelPortWarning.Name = "m_labelPortWarning";
            this.m_labelPortWarning.Size = new System.Drawing.Size(19, 22);
            this.m_labelPortWarning.TabIndex = 5;
            // 
            // m_textBoxPort
            // 
            this.m_textBoxPort.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_textBoxPort.Location = new System.Drawing.Point(298, 3);
            this.m_textBoxPort.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            this.m_textBoxPort.MinValue = 1;
            this.m_textBoxPort.Name = "m_textBoxPort";
            this.m_textBoxPort.PromptChar = ' ';
            this.m_textBoxPort.Size = new System.Drawing.Size(86, 21);
            this.m_textBoxPort.TabIndex = 4;
            this.m_textBoxPort.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
            // 
            // m_labelSid
            // 
            this.m_labelSid.AutoSize = true;
            this.m_labelSid.Location = new System.Drawing.Point(3, 34);
            this.m_labelSid.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_labelSid.Name = "m_labelSid";
            this.m_labelSid.Size = new System.Drawing.Size(26, 14);
            this.m_labelSid.TabIndex = 6;
            this.m_labelSid.Text = "&SID:";
            // 
            // m_labelHostWarning
            // 
            this.m_labelHostWarning.BorderShadowColor = System.Drawing.Color.Empty;
            this.m_labelHostWarning.Location = new System.Drawing.Point(211, 3);
            this.m_labelHostWarning.Name = "m_labelHostWarning";
            this.m_labelHostWarning.Size = new System.Drawing.Size(18, 22);
            this.m_labelHostWarning.TabIndex = 2;
            // 
            // m_textBoxSid
            // 
            this.m_textBoxSid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_textBoxSid.Location = new System.Drawing.Point(73, 31);
            this.m_textBoxSid.Name = "m_textBoxSid";
            this.m_textBoxSid.Size = new System.Drawing.Size(132, 21);
            this.m_textBoxSid.TabIndex = 7;
            this.m_textBoxSid.TextChanged += new System.EventHandler(this.OnTextBoxSidTextChanged);
            // 
            // m_labelPort
            // 
            this.m_labelPort.AutoSize = true;
            this.m_labelPort.Location = new System.Drawing.Point(235, 6);
            this.m_labelPort.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_labelPort.Name = "m_labelPort";
            this.m_labelPort.Size = new System.Drawing.Size(28, 14);
            this.m_labelPort.TabIndex = 3;
            this.m_labelPort.Text = "&Port:";
            // 
            // m_testButton
            // 
            this.m_testButton.Location = new System.Drawing.Point(6, 131);
            this.m_testButton.Name = "m_testButton";
            this.m_testButton.Size = new System.Drawing.Size(75, 23);
            this.m_testButton.TabIndex = 1;
            this.m_testButton.Text = "&Test";
            this.m_testButton.Click += new System.EventHandler(this.OnTestButtonClick);
            // 
            // m_labelTestInfo
            // 
            this.m_labelTestInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_labelTestInfo.Location = new System.Drawing.Point(91, 139);
            this.m_labelTestInfo.Name = "m_labelTestInfo";
            this.m_labelTestInfo.Size = new System.Drawing.Size(330, 38);
            this.m_labelTestInfo.TabIndex = 1;
            // 
            // OracleConfigurationUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(430, 370);
            this.Controls.Add(this.m_labelTestInfo);
            this.Controls.Add(this.m_groupBoxConnection);
            this.Controls.Add(this._reportingGroupBox);
            this.Name = "OracleConfigurationUserControl";
            this.Size = new System.Drawing.Size(430, 370);
            this.Load += new System.EventHandler(this.ConfigurationUserControlOnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxHost)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingGroupBox)).EndInit();
            this._reportingGroupBox.ResumeLayout(false);
            this._tableLayoutPanel2.ResumeLayout(false);
            this._tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._reportingServerTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingPortNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingReadonlyUserNameTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportingReadonlyUserPasswordTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxUserName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupBoxConnection)).EndInit();
            this.m_groupBoxConnection.ResumeLayout(false);
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_textBoxSid)).EndInit();
            this.ResumeLayout(false);

        }

        private Infragistics.Win.Misc.UltraLabel m_labelHost;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_textBoxHost;
        private Infragistics.Win.Misc.UltraGroupBox _reportingGroupBox;
        private Infragistics.Win.Misc.UltraGroupBox m_groupBoxConnection;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_textBoxUserName;
        private Infragistics.Win.Misc.UltraLabel m_labelUsername;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_textBoxPassword;
        private Infragistics.Win.Misc.UltraLabel m_labelPassword;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_textBoxSid;
        private Infragistics.Win.Misc.UltraLabel m_labelSid;
        private Infragistics.Win.Misc.UltraLabel m_labelPort;
        private Infragistics.Win.Misc.UltraButton m_testButton;
        private Infragistics.Win.Misc.UltraLabel m_labelTestInfo;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox m_labelSidWarning;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox m_labelHostWarning;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox m_labelUserNameWarning;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox m_labelPasswordWarning;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox m_labelPortWarning;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_textBoxPort;
        private TableLayoutPanel _tableLayoutPanel1;
        private TableLayoutPanel _tableLayoutPanel2;
        private Infragistics.Win.Misc.UltraLabel _reportingServerLabel;
        private Infragistics.Win.Misc.UltraLabel _reportingPortLabel;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox _reportingServerWarningPictureBox;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _reportingServerTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor _reportingPortNumericEditor;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox _reportingReadonlyUserNameWarningPictureBox;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _reportingReadonlyUserNameTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _reportingReadonlyUserPasswordTextEditor;
        private Infragistics.Win.Misc.UltraLabel _reportingReadonlyUserNameLabel;
        private Infragistics.Win.Misc.UltraLabel _reportingTestInfoLabel;
        private Infragistics.Win.Misc.UltraButton _reportingTestButton;
        private Infragistics.Win.Misc.UltraLabel _reportingReadonlyUserPasswordLabel;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox _reportingReadonlyUserPasswordWarningPictureBox;
        #endregion
    }
}
