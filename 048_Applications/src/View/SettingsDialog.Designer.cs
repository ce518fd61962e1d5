namespace Jalvirio.Diagramer.Application.View
{
    partial class SettingsDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainPanel = new System.Windows.Forms.Panel();
            this.tabPanel = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.General = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.loggingGroupBox = new System.Windows.Forms.GroupBox();
            this.logFileSizeLabel = new System.Windows.Forms.Label();
            this.maxLogSizeTextBox = new System.Windows.Forms.TextBox();
            this.openLogDirectoryButton = new System.Windows.Forms.Button();
            this.logFileLabel = new System.Windows.Forms.Label();
            this.logFileOpenButton = new System.Windows.Forms.Button();
            this.disableLoggingCheckBox = new System.Windows.Forms.CheckBox();
            this.logLevelComboBox = new System.Windows.Forms.ComboBox();
            this.logLevelLabel = new System.Windows.Forms.Label();
            this.appSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.askBeforeExitCheckBox = new System.Windows.Forms.CheckBox();
            this.autoRestartCheckBox = new System.Windows.Forms.CheckBox();
            this.languageComboBox = new System.Windows.Forms.ComboBox();
            this.languageLabel = new System.Windows.Forms.Label();
            this.Diagram = new System.Windows.Forms.TabPage();
            this.diagramGroupBox = new System.Windows.Forms.GroupBox();
            this.emptyProjectPathButton = new System.Windows.Forms.Button();
            this.emptyExportPathButton = new System.Windows.Forms.Button();
            this.emptyImportPathButton = new System.Windows.Forms.Button();
            this.openExportPathCheckBox = new System.Windows.Forms.CheckBox();
            this.openLastProjectFileCheckBox = new System.Windows.Forms.CheckBox();
            this.projectOpenPathButton = new System.Windows.Forms.Button();
            this.projectPathTextBox = new System.Windows.Forms.TextBox();
            this.lastProjectExportPathLabel = new System.Windows.Forms.Label();
            this.exportOpenPathButton = new System.Windows.Forms.Button();
            this.exportPathTextBox = new System.Windows.Forms.TextBox();
            this.exportPathLabel = new System.Windows.Forms.Label();
            this.importPathTextBox = new System.Windows.Forms.TextBox();
            this.importPathLabel = new System.Windows.Forms.Label();
            this.openImportPathButton = new System.Windows.Forms.Button();
            this.openImageFileAfterExportCheckBox = new System.Windows.Forms.CheckBox();
            this.openIniFileCheckBox = new System.Windows.Forms.CheckBox();
            this.Expert = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.expertGroupBox = new System.Windows.Forms.GroupBox();
            this.exportEmptyBakcgroundCheckBox = new System.Windows.Forms.CheckBox();
            this.exportGuidelineCheckBox = new System.Windows.Forms.CheckBox();
            this.exportTargetNodesCheckBox = new System.Windows.Forms.CheckBox();
            this.mainPanel.SuspendLayout();
            this.tabPanel.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.General.SuspendLayout();
            this.panel2.SuspendLayout();
            this.loggingGroupBox.SuspendLayout();
            this.appSettingsGroupBox.SuspendLayout();
            this.Diagram.SuspendLayout();
            this.diagramGroupBox.SuspendLayout();
            this.Expert.SuspendLayout();
            this.panel1.SuspendLayout();
            this.expertGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.tabPanel);
            this.mainPanel.Controls.Add(this.panel1);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(658, 423);
            this.mainPanel.TabIndex = 0;
            // 
            // tabPanel
            // 
            this.tabPanel.Controls.Add(this.tabControl1);
            this.tabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanel.Location = new System.Drawing.Point(0, 0);
            this.tabPanel.Name = "tabPanel";
            this.tabPanel.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.tabPanel.Size = new System.Drawing.Size(658, 371);
            this.tabPanel.TabIndex = 1;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.General);
            this.tabControl1.Controls.Add(this.Diagram);
            this.tabControl1.Controls.Add(this.Expert);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(10, 10);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(638, 361);
            this.tabControl1.TabIndex = 0;
            // 
            // General
            // 
            this.General.Controls.Add(this.panel2);
            this.General.Location = new System.Drawing.Point(4, 22);
            this.General.Name = "General";
            this.General.Padding = new System.Windows.Forms.Padding(3);
            this.General.Size = new System.Drawing.Size(630, 335);
            this.General.TabIndex = 0;
            this.General.Tag = "General";
            this.General.Text = "General";
            this.General.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.loggingGroupBox);
            this.panel2.Controls.Add(this.appSettingsGroupBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(624, 329);
            this.panel2.TabIndex = 0;
            // 
            // loggingGroupBox
            // 
            this.loggingGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.loggingGroupBox.Controls.Add(this.logFileSizeLabel);
            this.loggingGroupBox.Controls.Add(this.maxLogSizeTextBox);
            this.loggingGroupBox.Controls.Add(this.openLogDirectoryButton);
            this.loggingGroupBox.Controls.Add(this.logFileLabel);
            this.loggingGroupBox.Controls.Add(this.logFileOpenButton);
            this.loggingGroupBox.Controls.Add(this.disableLoggingCheckBox);
            this.loggingGroupBox.Controls.Add(this.logLevelComboBox);
            this.loggingGroupBox.Controls.Add(this.logLevelLabel);
            this.loggingGroupBox.Location = new System.Drawing.Point(13, 206);
            this.loggingGroupBox.Name = "loggingGroupBox";
            this.loggingGroupBox.Size = new System.Drawing.Size(608, 108);
            this.loggingGroupBox.TabIndex = 3;
            this.loggingGroupBox.TabStop = false;
            this.loggingGroupBox.Text = "Logging";
            // 
            // logFileSizeLabel
            // 
            this.logFileSizeLabel.AutoSize = true;
            this.logFileSizeLabel.Location = new System.Drawing.Point(310, 34);
            this.logFileSizeLabel.Name = "logFileSizeLabel";
            this.logFileSizeLabel.Size = new System.Drawing.Size(88, 13);
            this.logFileSizeLabel.TabIndex = 7;
            this.logFileSizeLabel.Text = "Log file size (KB):";
            // 
            // maxLogSizeTextBox
            // 
            this.maxLogSizeTextBox.Location = new System.Drawing.Point(416, 31);
            this.maxLogSizeTextBox.Name = "maxLogSizeTextBox";
            this.maxLogSizeTextBox.Size = new System.Drawing.Size(103, 20);
            this.maxLogSizeTextBox.TabIndex = 6;
            this.maxLogSizeTextBox.TextChanged += new System.EventHandler(this.maxLogSizeTextBox_TextChanged);
            this.maxLogSizeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.maxLogSizeTextBox_KeyPress);
            // 
            // openLogDirectoryButton
            // 
            this.openLogDirectoryButton.Location = new System.Drawing.Point(178, 71);
            this.openLogDirectoryButton.Name = "openLogDirectoryButton";
            this.openLogDirectoryButton.Size = new System.Drawing.Size(101, 23);
            this.openLogDirectoryButton.TabIndex = 5;
            this.openLogDirectoryButton.Text = "Log directory";
            this.openLogDirectoryButton.UseVisualStyleBackColor = true;
            this.openLogDirectoryButton.Click += new System.EventHandler(this.openLogDirectoryButton_Click);
            // 
            // logFileLabel
            // 
            this.logFileLabel.AutoSize = true;
            this.logFileLabel.Location = new System.Drawing.Point(7, 76);
            this.logFileLabel.Name = "logFileLabel";
            this.logFileLabel.Size = new System.Drawing.Size(36, 13);
            this.logFileLabel.TabIndex = 4;
            this.logFileLabel.Text = "Open:";
            // 
            // logFileOpenButton
            // 
            this.logFileOpenButton.Location = new System.Drawing.Point(83, 71);
            this.logFileOpenButton.Name = "logFileOpenButton";
            this.logFileOpenButton.Size = new System.Drawing.Size(88, 23);
            this.logFileOpenButton.TabIndex = 3;
            this.logFileOpenButton.Text = "Log file";
            this.logFileOpenButton.UseVisualStyleBackColor = true;
            this.logFileOpenButton.Click += new System.EventHandler(this.logFileOpenButton_Click);
            // 
            // disableLoggingCheckBox
            // 
            this.disableLoggingCheckBox.AutoSize = true;
            this.disableLoggingCheckBox.Checked = true;
            this.disableLoggingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.disableLoggingCheckBox.Location = new System.Drawing.Point(313, 75);
            this.disableLoggingCheckBox.Name = "disableLoggingCheckBox";
            this.disableLoggingCheckBox.Size = new System.Drawing.Size(98, 17);
            this.disableLoggingCheckBox.TabIndex = 2;
            this.disableLoggingCheckBox.Text = "Disable logging";
            this.disableLoggingCheckBox.UseVisualStyleBackColor = true;
            this.disableLoggingCheckBox.CheckedChanged += new System.EventHandler(this.disableLoggingCheckBox_CheckedChanged);
            // 
            // logLevelComboBox
            // 
            this.logLevelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.logLevelComboBox.FormattingEnabled = true;
            this.logLevelComboBox.Items.AddRange(new object[] {
            "English",
            "German"});
            this.logLevelComboBox.Location = new System.Drawing.Point(83, 31);
            this.logLevelComboBox.Name = "logLevelComboBox";
            this.logLevelComboBox.Size = new System.Drawing.Size(196, 21);
            this.logLevelComboBox.TabIndex = 1;
            this.logLevelComboBox.SelectedIndexChanged += new System.EventHandler(this.logLevelComboBox_SelectedIndexChanged);
            // 
            // logLevelLabel
            // 
            this.logLevelLabel.AutoSize = true;
            this.logLevelLabel.Location = new System.Drawing.Point(7, 34);
            this.logLevelLabel.Name = "logLevelLabel";
            this.logLevelLabel.Size = new System.Drawing.Size(36, 13);
            this.logLevelLabel.TabIndex = 0;
            this.logLevelLabel.Text = "Level:";
            // 
            // appSettingsGroupBox
            // 
            this.appSettingsGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.appSettingsGroupBox.Controls.Add(this.askBeforeExitCheckBox);
            this.appSettingsGroupBox.Controls.Add(this.autoRestartCheckBox);
            this.appSettingsGroupBox.Controls.Add(this.languageComboBox);
            this.appSettingsGroupBox.Controls.Add(this.languageLabel);
            this.appSettingsGroupBox.Location = new System.Drawing.Point(13, 13);
            this.appSettingsGroupBox.Name = "appSettingsGroupBox";
            this.appSettingsGroupBox.Size = new System.Drawing.Size(608, 178);
            this.appSettingsGroupBox.TabIndex = 0;
            this.appSettingsGroupBox.TabStop = false;
            this.appSettingsGroupBox.Text = "Application";
            // 
            // askBeforeExitCheckBox
            // 
            this.askBeforeExitCheckBox.AutoSize = true;
            this.askBeforeExitCheckBox.Checked = true;
            this.askBeforeExitCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.askBeforeExitCheckBox.Location = new System.Drawing.Point(9, 111);
            this.askBeforeExitCheckBox.Name = "askBeforeExitCheckBox";
            this.askBeforeExitCheckBox.Size = new System.Drawing.Size(150, 17);
            this.askBeforeExitCheckBox.TabIndex = 3;
            this.askBeforeExitCheckBox.Text = "Ask before exit application";
            this.askBeforeExitCheckBox.UseVisualStyleBackColor = true;
            this.askBeforeExitCheckBox.CheckedChanged += new System.EventHandler(this.askBeforeExitCheckBox_CheckedChanged);
            // 
            // autoRestartCheckBox
            // 
            this.autoRestartCheckBox.AutoSize = true;
            this.autoRestartCheckBox.Checked = true;
            this.autoRestartCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoRestartCheckBox.Location = new System.Drawing.Point(9, 77);
            this.autoRestartCheckBox.Name = "autoRestartCheckBox";
            this.autoRestartCheckBox.Size = new System.Drawing.Size(170, 17);
            this.autoRestartCheckBox.TabIndex = 2;
            this.autoRestartCheckBox.Text = "Restart after language change";
            this.autoRestartCheckBox.UseVisualStyleBackColor = true;
            this.autoRestartCheckBox.CheckedChanged += new System.EventHandler(this.autoRestartCheckBox_CheckedChanged);
            // 
            // languageComboBox
            // 
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageComboBox.FormattingEnabled = true;
            this.languageComboBox.Items.AddRange(new object[] {
            "English",
            "German"});
            this.languageComboBox.Location = new System.Drawing.Point(95, 31);
            this.languageComboBox.Name = "languageComboBox";
            this.languageComboBox.Size = new System.Drawing.Size(196, 21);
            this.languageComboBox.TabIndex = 1;
            this.languageComboBox.SelectedIndexChanged += new System.EventHandler(this.languageComboBox_SelectedIndexChanged);
            // 
            // languageLabel
            // 
            this.languageLabel.AutoSize = true;
            this.languageLabel.Location = new System.Drawing.Point(6, 34);
            this.languageLabel.Name = "languageLabel";
            this.languageLabel.Size = new System.Drawing.Size(58, 13);
            this.languageLabel.TabIndex = 0;
            this.languageLabel.Text = "Language:";
            // 
            // Diagram
            // 
            this.Diagram.Controls.Add(this.diagramGroupBox);
            this.Diagram.Location = new System.Drawing.Point(4, 22);
            this.Diagram.Name = "Diagram";
            this.Diagram.Size = new System.Drawing.Size(630, 335);
            this.Diagram.TabIndex = 2;
            this.Diagram.Tag = "Diagram";
            this.Diagram.Text = "Diagram";
            this.Diagram.UseVisualStyleBackColor = true;
            // 
            // diagramGroupBox
            // 
            this.diagramGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.diagramGroupBox.Controls.Add(this.emptyProjectPathButton);
            this.diagramGroupBox.Controls.Add(this.emptyExportPathButton);
            this.diagramGroupBox.Controls.Add(this.emptyImportPathButton);
            this.diagramGroupBox.Controls.Add(this.openExportPathCheckBox);
            this.diagramGroupBox.Controls.Add(this.openLastProjectFileCheckBox);
            this.diagramGroupBox.Controls.Add(this.projectOpenPathButton);
            this.diagramGroupBox.Controls.Add(this.projectPathTextBox);
            this.diagramGroupBox.Controls.Add(this.lastProjectExportPathLabel);
            this.diagramGroupBox.Controls.Add(this.exportOpenPathButton);
            this.diagramGroupBox.Controls.Add(this.exportPathTextBox);
            this.diagramGroupBox.Controls.Add(this.exportPathLabel);
            this.diagramGroupBox.Controls.Add(this.importPathTextBox);
            this.diagramGroupBox.Controls.Add(this.importPathLabel);
            this.diagramGroupBox.Controls.Add(this.openImportPathButton);
            this.diagramGroupBox.Controls.Add(this.openImageFileAfterExportCheckBox);
            this.diagramGroupBox.Controls.Add(this.openIniFileCheckBox);
            this.diagramGroupBox.Location = new System.Drawing.Point(13, 13);
            this.diagramGroupBox.Name = "diagramGroupBox";
            this.diagramGroupBox.Size = new System.Drawing.Size(608, 319);
            this.diagramGroupBox.TabIndex = 1;
            this.diagramGroupBox.TabStop = false;
            this.diagramGroupBox.Text = "Settings";
            // 
            // emptyProjectPathButton
            // 
            this.emptyProjectPathButton.Location = new System.Drawing.Point(532, 282);
            this.emptyProjectPathButton.Name = "emptyProjectPathButton";
            this.emptyProjectPathButton.Size = new System.Drawing.Size(70, 23);
            this.emptyProjectPathButton.TabIndex = 19;
            this.emptyProjectPathButton.Text = "Leeren";
            this.emptyProjectPathButton.UseVisualStyleBackColor = true;
            this.emptyProjectPathButton.Click += new System.EventHandler(this.emptyProjectPathButton_Click);
            // 
            // emptyExportPathButton
            // 
            this.emptyExportPathButton.Location = new System.Drawing.Point(532, 197);
            this.emptyExportPathButton.Name = "emptyExportPathButton";
            this.emptyExportPathButton.Size = new System.Drawing.Size(70, 23);
            this.emptyExportPathButton.TabIndex = 18;
            this.emptyExportPathButton.Text = "Leeren";
            this.emptyExportPathButton.UseVisualStyleBackColor = true;
            this.emptyExportPathButton.Click += new System.EventHandler(this.emptyExportPathButton_Click);
            // 
            // emptyImportPathButton
            // 
            this.emptyImportPathButton.Location = new System.Drawing.Point(532, 147);
            this.emptyImportPathButton.Name = "emptyImportPathButton";
            this.emptyImportPathButton.Size = new System.Drawing.Size(70, 23);
            this.emptyImportPathButton.TabIndex = 17;
            this.emptyImportPathButton.Text = "Leeren";
            this.emptyImportPathButton.UseVisualStyleBackColor = true;
            this.emptyImportPathButton.Click += new System.EventHandler(this.emptyImportPathButton_Click);
            // 
            // openExportPathCheckBox
            // 
            this.openExportPathCheckBox.AutoSize = true;
            this.openExportPathCheckBox.Checked = true;
            this.openExportPathCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.openExportPathCheckBox.Location = new System.Drawing.Point(15, 97);
            this.openExportPathCheckBox.Name = "openExportPathCheckBox";
            this.openExportPathCheckBox.Size = new System.Drawing.Size(180, 17);
            this.openExportPathCheckBox.TabIndex = 16;
            this.openExportPathCheckBox.Text = "Open export path file after export";
            this.openExportPathCheckBox.UseVisualStyleBackColor = true;
            this.openExportPathCheckBox.CheckedChanged += new System.EventHandler(this.openExportPathCheckBox_CheckedChanged);
            // 
            // openLastProjectFileCheckBox
            // 
            this.openLastProjectFileCheckBox.AutoSize = true;
            this.openLastProjectFileCheckBox.Checked = true;
            this.openLastProjectFileCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.openLastProjectFileCheckBox.Location = new System.Drawing.Point(15, 244);
            this.openLastProjectFileCheckBox.Name = "openLastProjectFileCheckBox";
            this.openLastProjectFileCheckBox.Size = new System.Drawing.Size(172, 17);
            this.openLastProjectFileCheckBox.TabIndex = 15;
            this.openLastProjectFileCheckBox.Text = "Open last project file at startup.";
            this.openLastProjectFileCheckBox.UseVisualStyleBackColor = true;
            this.openLastProjectFileCheckBox.CheckedChanged += new System.EventHandler(this.openLastProjectFileCheckBox_CheckedChanged);
            // 
            // projectOpenPathButton
            // 
            this.projectOpenPathButton.Location = new System.Drawing.Point(490, 282);
            this.projectOpenPathButton.Name = "projectOpenPathButton";
            this.projectOpenPathButton.Size = new System.Drawing.Size(36, 23);
            this.projectOpenPathButton.TabIndex = 14;
            this.projectOpenPathButton.Text = "...";
            this.projectOpenPathButton.UseVisualStyleBackColor = true;
            this.projectOpenPathButton.Click += new System.EventHandler(this.projectOpenPathButton_Click);
            // 
            // projectPathTextBox
            // 
            this.projectPathTextBox.Location = new System.Drawing.Point(90, 284);
            this.projectPathTextBox.Name = "projectPathTextBox";
            this.projectPathTextBox.Size = new System.Drawing.Size(394, 20);
            this.projectPathTextBox.TabIndex = 13;
            // 
            // lastProjectExportPathLabel
            // 
            this.lastProjectExportPathLabel.AutoSize = true;
            this.lastProjectExportPathLabel.Location = new System.Drawing.Point(12, 287);
            this.lastProjectExportPathLabel.Name = "lastProjectExportPathLabel";
            this.lastProjectExportPathLabel.Size = new System.Drawing.Size(67, 13);
            this.lastProjectExportPathLabel.TabIndex = 12;
            this.lastProjectExportPathLabel.Text = "Project path:";
            // 
            // exportOpenPathButton
            // 
            this.exportOpenPathButton.Location = new System.Drawing.Point(490, 197);
            this.exportOpenPathButton.Name = "exportOpenPathButton";
            this.exportOpenPathButton.Size = new System.Drawing.Size(36, 23);
            this.exportOpenPathButton.TabIndex = 11;
            this.exportOpenPathButton.Text = "...";
            this.exportOpenPathButton.UseVisualStyleBackColor = true;
            this.exportOpenPathButton.Click += new System.EventHandler(this.exportOpenPathButton_Click);
            // 
            // exportPathTextBox
            // 
            this.exportPathTextBox.Enabled = false;
            this.exportPathTextBox.Location = new System.Drawing.Point(90, 199);
            this.exportPathTextBox.Name = "exportPathTextBox";
            this.exportPathTextBox.Size = new System.Drawing.Size(394, 20);
            this.exportPathTextBox.TabIndex = 10;
            // 
            // exportPathLabel
            // 
            this.exportPathLabel.AutoSize = true;
            this.exportPathLabel.Location = new System.Drawing.Point(12, 202);
            this.exportPathLabel.Name = "exportPathLabel";
            this.exportPathLabel.Size = new System.Drawing.Size(64, 13);
            this.exportPathLabel.TabIndex = 9;
            this.exportPathLabel.Text = "Export path:";
            // 
            // importPathTextBox
            // 
            this.importPathTextBox.Enabled = false;
            this.importPathTextBox.Location = new System.Drawing.Point(90, 149);
            this.importPathTextBox.Name = "importPathTextBox";
            this.importPathTextBox.Size = new System.Drawing.Size(394, 20);
            this.importPathTextBox.TabIndex = 8;
            // 
            // importPathLabel
            // 
            this.importPathLabel.AutoSize = true;
            this.importPathLabel.Location = new System.Drawing.Point(12, 152);
            this.importPathLabel.Name = "importPathLabel";
            this.importPathLabel.Size = new System.Drawing.Size(63, 13);
            this.importPathLabel.TabIndex = 7;
            this.importPathLabel.Text = "Import path:";
            // 
            // openImportPathButton
            // 
            this.openImportPathButton.Location = new System.Drawing.Point(490, 147);
            this.openImportPathButton.Name = "openImportPathButton";
            this.openImportPathButton.Size = new System.Drawing.Size(36, 23);
            this.openImportPathButton.TabIndex = 6;
            this.openImportPathButton.Text = "...";
            this.openImportPathButton.UseVisualStyleBackColor = true;
            this.openImportPathButton.Click += new System.EventHandler(this.openImportPathButton_Click);
            // 
            // openImageFileAfterExportCheckBox
            // 
            this.openImageFileAfterExportCheckBox.AutoSize = true;
            this.openImageFileAfterExportCheckBox.Checked = true;
            this.openImageFileAfterExportCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.openImageFileAfterExportCheckBox.Location = new System.Drawing.Point(15, 62);
            this.openImageFileAfterExportCheckBox.Name = "openImageFileAfterExportCheckBox";
            this.openImageFileAfterExportCheckBox.Size = new System.Drawing.Size(229, 17);
            this.openImageFileAfterExportCheckBox.TabIndex = 3;
            this.openImageFileAfterExportCheckBox.Text = "Open exported image (*.jpg) file after export";
            this.openImageFileAfterExportCheckBox.UseVisualStyleBackColor = true;
            this.openImageFileAfterExportCheckBox.CheckedChanged += new System.EventHandler(this.openImageFileAfterExportCheckBox_CheckedChanged);
            // 
            // openIniFileCheckBox
            // 
            this.openIniFileCheckBox.AutoSize = true;
            this.openIniFileCheckBox.Checked = true;
            this.openIniFileCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.openIniFileCheckBox.Location = new System.Drawing.Point(15, 28);
            this.openIniFileCheckBox.Name = "openIniFileCheckBox";
            this.openIniFileCheckBox.Size = new System.Drawing.Size(188, 17);
            this.openIniFileCheckBox.TabIndex = 2;
            this.openIniFileCheckBox.Text = "Open exported *.ini file after export";
            this.openIniFileCheckBox.UseVisualStyleBackColor = true;
            this.openIniFileCheckBox.CheckedChanged += new System.EventHandler(this.openIniFileCheckBox_CheckedChanged);
            // 
            // Expert
            // 
            this.Expert.Controls.Add(this.expertGroupBox);
            this.Expert.Location = new System.Drawing.Point(4, 22);
            this.Expert.Name = "Expert";
            this.Expert.Padding = new System.Windows.Forms.Padding(3);
            this.Expert.Size = new System.Drawing.Size(630, 335);
            this.Expert.TabIndex = 1;
            this.Expert.Tag = "Expert";
            this.Expert.Text = "Expert";
            this.Expert.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 371);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(658, 52);
            this.panel1.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(568, 15);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 25);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(482, 15);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 25);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // expertGroupBox
            // 
            this.expertGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.expertGroupBox.Controls.Add(this.exportEmptyBakcgroundCheckBox);
            this.expertGroupBox.Controls.Add(this.exportGuidelineCheckBox);
            this.expertGroupBox.Controls.Add(this.exportTargetNodesCheckBox);
            this.expertGroupBox.Location = new System.Drawing.Point(13, 13);
            this.expertGroupBox.Name = "expertGroupBox";
            this.expertGroupBox.Size = new System.Drawing.Size(608, 319);
            this.expertGroupBox.TabIndex = 2;
            this.expertGroupBox.TabStop = false;
            this.expertGroupBox.Text = "Settings";
            // 
            // exportEmptyBakcgroundCheckBox
            // 
            this.exportEmptyBakcgroundCheckBox.AutoSize = true;
            this.exportEmptyBakcgroundCheckBox.Checked = true;
            this.exportEmptyBakcgroundCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.exportEmptyBakcgroundCheckBox.Location = new System.Drawing.Point(15, 97);
            this.exportEmptyBakcgroundCheckBox.Name = "exportEmptyBakcgroundCheckBox";
            this.exportEmptyBakcgroundCheckBox.Size = new System.Drawing.Size(147, 17);
            this.exportEmptyBakcgroundCheckBox.TabIndex = 16;
            this.exportEmptyBakcgroundCheckBox.Text = "Export empty background";
            this.exportEmptyBakcgroundCheckBox.UseVisualStyleBackColor = true;
            this.exportEmptyBakcgroundCheckBox.CheckedChanged += new System.EventHandler(this.exportEmptyBakcgroundCheckBox_CheckedChanged);
            // 
            // exportGuidelineCheckBox
            // 
            this.exportGuidelineCheckBox.AutoSize = true;
            this.exportGuidelineCheckBox.Checked = true;
            this.exportGuidelineCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.exportGuidelineCheckBox.Location = new System.Drawing.Point(15, 62);
            this.exportGuidelineCheckBox.Name = "exportGuidelineCheckBox";
            this.exportGuidelineCheckBox.Size = new System.Drawing.Size(106, 17);
            this.exportGuidelineCheckBox.TabIndex = 3;
            this.exportGuidelineCheckBox.Text = "Export guidelines";
            this.exportGuidelineCheckBox.UseVisualStyleBackColor = true;
            this.exportGuidelineCheckBox.CheckedChanged += new System.EventHandler(this.exportGuidelineCheckBox_CheckedChanged);
            // 
            // exportTargetNodesCheckBox
            // 
            this.exportTargetNodesCheckBox.AutoSize = true;
            this.exportTargetNodesCheckBox.Checked = true;
            this.exportTargetNodesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.exportTargetNodesCheckBox.Location = new System.Drawing.Point(15, 28);
            this.exportTargetNodesCheckBox.Name = "exportTargetNodesCheckBox";
            this.exportTargetNodesCheckBox.Size = new System.Drawing.Size(129, 17);
            this.exportTargetNodesCheckBox.TabIndex = 2;
            this.exportTargetNodesCheckBox.Text = "Export channel nodes";
            this.exportTargetNodesCheckBox.UseVisualStyleBackColor = true;
            this.exportTargetNodesCheckBox.CheckedChanged += new System.EventHandler(this.exportTargetNodesCheckBox_CheckedChanged);
            // 
            // SettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(658, 423);
            this.ControlBox = false;
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "SettingsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SettingsDialog";
            this.mainPanel.ResumeLayout(false);
            this.tabPanel.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.General.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.loggingGroupBox.ResumeLayout(false);
            this.loggingGroupBox.PerformLayout();
            this.appSettingsGroupBox.ResumeLayout(false);
            this.appSettingsGroupBox.PerformLayout();
            this.Diagram.ResumeLayout(false);
            this.diagramGroupBox.ResumeLayout(false);
            this.diagramGroupBox.PerformLayout();
            this.Expert.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.expertGroupBox.ResumeLayout(false);
            this.expertGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Panel tabPanel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage General;
        private System.Windows.Forms.TabPage Expert;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox appSettingsGroupBox;
        private System.Windows.Forms.ComboBox languageComboBox;
        private System.Windows.Forms.Label languageLabel;
        private System.Windows.Forms.CheckBox autoRestartCheckBox;
        private System.Windows.Forms.TabPage Diagram;
        private System.Windows.Forms.GroupBox loggingGroupBox;
        private System.Windows.Forms.CheckBox disableLoggingCheckBox;
        private System.Windows.Forms.ComboBox logLevelComboBox;
        private System.Windows.Forms.Label logLevelLabel;
        private System.Windows.Forms.GroupBox diagramGroupBox;
        private System.Windows.Forms.CheckBox openImageFileAfterExportCheckBox;
        private System.Windows.Forms.CheckBox openIniFileCheckBox;
        private System.Windows.Forms.CheckBox askBeforeExitCheckBox;
        private System.Windows.Forms.Button openLogDirectoryButton;
        private System.Windows.Forms.Label logFileLabel;
        private System.Windows.Forms.Button logFileOpenButton;
        private System.Windows.Forms.Label lastProjectExportPathLabel;
        private System.Windows.Forms.Button exportOpenPathButton;
        private System.Windows.Forms.TextBox exportPathTextBox;
        private System.Windows.Forms.Label exportPathLabel;
        private System.Windows.Forms.TextBox importPathTextBox;
        private System.Windows.Forms.Label importPathLabel;
        private System.Windows.Forms.Button openImportPathButton;
        private System.Windows.Forms.Button projectOpenPathButton;
        private System.Windows.Forms.TextBox projectPathTextBox;
        private System.Windows.Forms.CheckBox openLastProjectFileCheckBox;
        private System.Windows.Forms.Label logFileSizeLabel;
        private System.Windows.Forms.TextBox maxLogSizeTextBox;
        private System.Windows.Forms.CheckBox openExportPathCheckBox;
        private System.Windows.Forms.Button emptyProjectPathButton;
        private System.Windows.Forms.Button emptyExportPathButton;
        private System.Windows.Forms.Button emptyImportPathButton;
        private System.Windows.Forms.GroupBox expertGroupBox;
        private System.Windows.Forms.CheckBox exportEmptyBakcgroundCheckBox;
        private System.Windows.Forms.CheckBox exportGuidelineCheckBox;
        private System.Windows.Forms.CheckBox exportTargetNodesCheckBox;
    }
}
