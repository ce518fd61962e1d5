namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp
{
    partial class EventFilterPage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Infragistics.Win.Misc.UltraGroupBox _logbookCategoriesGroup;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _genericEvent;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _programStop;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _standardProgramSampleEvent;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _basicProgramSampleEvent;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _subprogramConfig;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _standardProgramConfig;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _basicProgramConfig;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _programLogbook;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _calibrationLogbook;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _operationLogbook;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _dianosisLogbook;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _versionLogbook;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _hardwareLogbook;
        private Infragistics.Win.Misc.UltraGroupBox _eventCategoriesGroup;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _userComment;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _offLimitEvent;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _userAdmin;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _digitalInputEvent;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _messageAcknowledgement;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _setupChanged;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _memoryCard;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _powerOnOff;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _miscellaneous;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _service;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _batch;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _subProgramStop;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _AnalysatorEventLogbook;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _AnalyzerCalibrationLogbook;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _selfCalibration;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel2;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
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
        private void InitializeComponent() {
            this._logbookCategoriesGroup = new Infragistics.Win.Misc.UltraGroupBox();
            this._tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._genericEvent = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._programStop = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._subProgramStop = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._hardwareLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._AnalyzerCalibrationLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._basicProgramSampleEvent = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._standardProgramSampleEvent = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._programLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._standardProgramConfig = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._subprogramConfig = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._basicProgramConfig = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._versionLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._dianosisLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._AnalysatorEventLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._operationLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._calibrationLogbook = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._eventCategoriesGroup = new Infragistics.Win.Misc.UltraGroupBox();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._offLimitEvent = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._digitalInputEvent = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._batch = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._powerOnOff = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._memoryCard = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._userAdmin = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._setupChanged = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._miscellaneous = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._service = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._messageAcknowledgement = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._userComment = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._selfCalibration = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this._logbookCategoriesGroup)).BeginInit();
            this._logbookCategoriesGroup.SuspendLayout();
            this._tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._genericEvent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._programStop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._subProgramStop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._hardwareLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._AnalyzerCalibrationLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._basicProgramSampleEvent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardProgramSampleEvent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._programLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardProgramConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._subprogramConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._basicProgramConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._versionLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dianosisLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._AnalysatorEventLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._operationLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._calibrationLogbook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._eventCategoriesGroup)).BeginInit();
            this._eventCategoriesGroup.SuspendLayout();
            this._tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._offLimitEvent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._digitalInputEvent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._batch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._powerOnOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._memoryCard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._userAdmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._setupChanged)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._miscellaneous)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._service)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._messageAcknowledgement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._userComment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._selfCalibration)).BeginInit();
            this.SuspendLayout();
            // 
            // _logbookCategoriesGroup
            // 
            this._logbookCategoriesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._logbookCategoriesGroup.Controls.Add(this._tableLayoutPanel2);
            this._logbookCategoriesGroup.Location = new System.Drawing.Point(3, 149);
            this._logbookCategoriesGroup.Name = "_logbookCategoriesGroup";
            this._logbookCategoriesGroup.Size = new System.Drawing.Size(632, 253);
            this._logbookCategoriesGroup.TabIndex = 1;
            this._logbookCategoriesGroup.Text = "Logbook categories";
            // 
            // _tableLayoutPanel2
            // 
            this._tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel2.ColumnCount = 3;
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel2.Controls.Add(this._genericEvent, 2, 8);
            this._tableLayoutPanel2.Controls.Add(this._programStop, 2, 6);
            this._tableLayoutPanel2.Controls.Add(this._subProgramStop, 2, 7);
            this._tableLayoutPanel2.Controls.Add(this._hardwareLogbook, 0, 0);
            this._tableLayoutPanel2.Controls.Add(this._AnalyzerCalibrationLogbook, 0, 6);
            this._tableLayoutPanel2.Controls.Add(this._basicProgramSampleEvent, 2, 4);
            this._tableLayoutPanel2.Controls.Add(this._standardProgramSampleEvent, 2, 5);
            this._tableLayoutPanel2.Controls.Add(this._programLogbook, 2, 0);
            this._tableLayoutPanel2.Controls.Add(this._standardProgramConfig, 2, 2);
            this._tableLayoutPanel2.Controls.Add(this._subprogramConfig, 2, 3);
            this._tableLayoutPanel2.Controls.Add(this._basicProgramConfig, 2, 1);
            this._tableLayoutPanel2.Controls.Add(this._versionLogbook, 0, 1);
            this._tableLayoutPanel2.Controls.Add(this._dianosisLogbook, 0, 2);
            this._tableLayoutPanel2.Controls.Add(this._AnalysatorEventLogbook, 0, 5);
            this._tableLayoutPanel2.Controls.Add(this._operationLogbook, 0, 3);
            this._tableLayoutPanel2.Controls.Add(this._calibrationLogbook, 0, 4);
            this._tableLayoutPanel2.Location = new System.Drawing.Point(14, 23);
            this._tableLayoutPanel2.Name = "_tableLayoutPanel2";
            this._tableLayoutPanel2.RowCount = 9;
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel2.Size = new System.Drawing.Size(605, 224);
            this._tableLayoutPanel2.TabIndex = 0;
            // 
            // _genericEvent
            // 
            this._genericEvent.AutoSize = true;
            this._genericEvent.Location = new System.Drawing.Point(286, 203);
            this._genericEvent.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._genericEvent.Name = "_genericEvent";
            this._genericEvent.Size = new System.Drawing.Size(50, 17);
            this._genericEvent.TabIndex = 15;
            this._genericEvent.Text = "Event";
            // 
            // _programStop
            // 
            this._programStop.AutoSize = true;
            this._programStop.Location = new System.Drawing.Point(286, 153);
            this._programStop.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._programStop.Name = "_programStop";
            this._programStop.Size = new System.Drawing.Size(89, 17);
            this._programStop.TabIndex = 13;
            this._programStop.Text = "Program stop";
            // 
            // _subProgramStop
            // 
            this._subProgramStop.AutoSize = true;
            this._subProgramStop.Location = new System.Drawing.Point(286, 178);
            this._subProgramStop.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._subProgramStop.Name = "_subProgramStop";
            this._subProgramStop.Size = new System.Drawing.Size(108, 17);
            this._subProgramStop.TabIndex = 14;
            this._subProgramStop.Text = "Subprogram stop";
            // 
            // _hardwareLogbook
            // 
            this._hardwareLogbook.AutoSize = true;
            this._hardwareLogbook.Location = new System.Drawing.Point(3, 3);
            this._hardwareLogbook.Name = "_hardwareLogbook";
            this._hardwareLogbook.Size = new System.Drawing.Size(140, 17);
            this._hardwareLogbook.TabIndex = 0;
            this._hardwareLogbook.Text = "Hardware logbook (Hw)";
            // 
            // _AnalyzerCalibrationLogbook
            // 
            this._AnalyzerCalibrationLogbook.AutoSize = true;
            this._AnalyzerCalibrationLogbook.Location = new System.Drawing.Point(3, 153);
            this._AnalyzerCalibrationLogbook.Name = "_AnalyzerCalibrationLogbook";
            this._AnalyzerCalibrationLogbook.Size = new System.Drawing.Size(235, 17);
            this._AnalyzerCalibrationLogbook.TabIndex = 6;
            this._AnalyzerCalibrationLogbook.Text = "Analyzer calibration logbook (AnalyzerCal)";
            // 
            // _basicProgramSampleEvent
            // 
            this._basicProgramSampleEvent.AutoSize = true;
            this._basicProgramSampleEvent.Location = new System.Drawing.Point(286, 103);
            this._basicProgramSampleEvent.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._basicProgramSampleEvent.Name = "_basicProgramSampleEvent";
            this._basicProgramSampleEvent.Size = new System.Drawing.Size(173, 17);
            this._basicProgramSampleEvent.TabIndex = 11;
            this._basicProgramSampleEvent.Text = "Sample event (basic program)";
            // 
            // _standardProgramSampleEvent
            // 
            this._standardProgramSampleEvent.AutoSize = true;
            this._standardProgramSampleEvent.Location = new System.Drawing.Point(286, 128);
            this._standardProgramSampleEvent.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._standardProgramSampleEvent.Name = "_standardProgramSampleEvent";
            this._standardProgramSampleEvent.Size = new System.Drawing.Size(190, 17);
            this._standardProgramSampleEvent.TabIndex = 12;
            this._standardProgramSampleEvent.Text = "Sample event (standard program)";
            // 
            // _programLogbook
            // 
            this._programLogbook.AutoSize = true;
            this._programLogbook.Location = new System.Drawing.Point(264, 3);
            this._programLogbook.Name = "_programLogbook";
            this._programLogbook.Size = new System.Drawing.Size(142, 17);
            this._programLogbook.TabIndex = 7;
            this._programLogbook.Text = "Program logbook (Prog)";
            // 
            // _standardProgramConfig
            // 
            this._standardProgramConfig.AutoSize = true;
            this._standardProgramConfig.Location = new System.Drawing.Point(286, 53);
            this._standardProgramConfig.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._standardProgramConfig.Name = "_standardProgramConfig";
            this._standardProgramConfig.Size = new System.Drawing.Size(180, 17);
            this._standardProgramConfig.TabIndex = 9;
            this._standardProgramConfig.Text = "Standard program configuration";
            // 
            // _subprogramConfig
            // 
            this._subprogramConfig.AutoSize = true;
            this._subprogramConfig.Location = new System.Drawing.Point(286, 78);
            this._subprogramConfig.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._subprogramConfig.Name = "_subprogramConfig";
            this._subprogramConfig.Size = new System.Drawing.Size(152, 17);
            this._subprogramConfig.TabIndex = 10;
            this._subprogramConfig.Text = "Subprogram configuration";
            // 
            // _basicProgramConfig
            // 
            this._basicProgramConfig.AutoSize = true;
            this._basicProgramConfig.Location = new System.Drawing.Point(286, 28);
            this._basicProgramConfig.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._basicProgramConfig.Name = "_basicProgramConfig";
            this._basicProgramConfig.Size = new System.Drawing.Size(162, 17);
            this._basicProgramConfig.TabIndex = 8;
            this._basicProgramConfig.Text = "Basic program configuration";
            // 
            // _versionLogbook
            // 
            this._versionLogbook.AutoSize = true;
            this._versionLogbook.Location = new System.Drawing.Point(3, 28);
            this._versionLogbook.Name = "_versionLogbook";
            this._versionLogbook.Size = new System.Drawing.Size(131, 17);
            this._versionLogbook.TabIndex = 1;
            this._versionLogbook.Text = "Version logbook (Ver)";
            // 
            // _dianosisLogbook
            // 
            this._dianosisLogbook.AutoSize = true;
            this._dianosisLogbook.Location = new System.Drawing.Point(3, 53);
            this._dianosisLogbook.Name = "_dianosisLogbook";
            this._dianosisLogbook.Size = new System.Drawing.Size(157, 17);
            this._dianosisLogbook.TabIndex = 2;
            this._dianosisLogbook.Text = "Diagnostics logbook (Diag)";
            // 
            // _AnalysatorEventLogbook
            // 
            this._AnalysatorEventLogbook.AutoSize = true;
            this._AnalysatorEventLogbook.Location = new System.Drawing.Point(3, 128);
            this._AnalysatorEventLogbook.Name = "_AnalysatorEventLogbook";
            this._AnalysatorEventLogbook.Size = new System.Drawing.Size(222, 17);
            this._AnalysatorEventLogbook.TabIndex = 5;
            this._AnalysatorEventLogbook.Text = "Analyzer event logbook (AnalyzerEvent)";
            // 
            // _operationLogbook
            // 
            this._operationLogbook.AutoSize = true;
            this._operationLogbook.Location = new System.Drawing.Point(3, 78);
            this._operationLogbook.Name = "_operationLogbook";
            this._operationLogbook.Size = new System.Drawing.Size(175, 17);
            this._operationLogbook.TabIndex = 3;
            this._operationLogbook.Text = "Configuration logbook (Param)";
            // 
            // _calibrationLogbook
            // 
            this._calibrationLogbook.AutoSize = true;
            this._calibrationLogbook.Location = new System.Drawing.Point(3, 103);
            this._calibrationLogbook.Name = "_calibrationLogbook";
            this._calibrationLogbook.Size = new System.Drawing.Size(146, 17);
            this._calibrationLogbook.TabIndex = 4;
            this._calibrationLogbook.Text = "Calibration logbook (Cal)";
            // 
            // _eventCategoriesGroup
            // 
            this._eventCategoriesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._eventCategoriesGroup.Controls.Add(this._tableLayoutPanel1);
            this._eventCategoriesGroup.Location = new System.Drawing.Point(3, 3);
            this._eventCategoriesGroup.Name = "_eventCategoriesGroup";
            this._eventCategoriesGroup.Size = new System.Drawing.Size(632, 140);
            this._eventCategoriesGroup.TabIndex = 0;
            this._eventCategoriesGroup.Text = "Event categories";
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel1.ColumnCount = 3;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.Controls.Add(this._offLimitEvent, 0, 0);
            this._tableLayoutPanel1.Controls.Add(this._digitalInputEvent, 1, 3);
            this._tableLayoutPanel1.Controls.Add(this._batch, 0, 3);
            this._tableLayoutPanel1.Controls.Add(this._powerOnOff, 1, 0);
            this._tableLayoutPanel1.Controls.Add(this._memoryCard, 2, 0);
            this._tableLayoutPanel1.Controls.Add(this._userAdmin, 1, 2);
            this._tableLayoutPanel1.Controls.Add(this._setupChanged, 0, 1);
            this._tableLayoutPanel1.Controls.Add(this._miscellaneous, 1, 1);
            this._tableLayoutPanel1.Controls.Add(this._service, 0, 2);
            this._tableLayoutPanel1.Controls.Add(this._messageAcknowledgement, 2, 1);
            this._tableLayoutPanel1.Controls.Add(this._userComment, 2, 3);
            this._tableLayoutPanel1.Controls.Add(this._selfCalibration, 2, 2);
            this._tableLayoutPanel1.Location = new System.Drawing.Point(14, 21);
            this._tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 4;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(605, 100);
            this._tableLayoutPanel1.TabIndex = 0;
            // 
            // _offLimitEvent
            // 
            this._offLimitEvent.AutoSize = true;
            this._offLimitEvent.Location = new System.Drawing.Point(3, 3);
            this._offLimitEvent.Name = "_offLimitEvent";
            this._offLimitEvent.Size = new System.Drawing.Size(90, 17);
            this._offLimitEvent.TabIndex = 0;
            this._offLimitEvent.Text = "Limit violation";
            // 
            // _digitalInputEvent
            // 
            this._digitalInputEvent.AutoSize = true;
            this._digitalInputEvent.Location = new System.Drawing.Point(106, 78);
            this._digitalInputEvent.Name = "_digitalInputEvent";
            this._digitalInputEvent.Size = new System.Drawing.Size(175, 17);
            this._digitalInputEvent.TabIndex = 10;
            this._digitalInputEvent.Text = "Digital input (In-/Out-message)";
            // 
            // _batch
            // 
            this._batch.AutoSize = true;
            this._batch.Location = new System.Drawing.Point(3, 78);
            this._batch.Name = "_batch";
            this._batch.Size = new System.Drawing.Size(50, 17);
            this._batch.TabIndex = 9;
            this._batch.Text = "Batch";
            // 
            // _powerOnOff
            // 
            this._powerOnOff.AutoSize = true;
            this._powerOnOff.Location = new System.Drawing.Point(106, 3);
            this._powerOnOff.Name = "_powerOnOff";
            this._powerOnOff.Size = new System.Drawing.Size(90, 17);
            this._powerOnOff.TabIndex = 1;
            this._powerOnOff.Text = "Power On/Off";
            // 
            // _memoryCard
            // 
            this._memoryCard.AutoSize = true;
            this._memoryCard.Location = new System.Drawing.Point(287, 3);
            this._memoryCard.Name = "_memoryCard";
            this._memoryCard.Size = new System.Drawing.Size(115, 17);
            this._memoryCard.TabIndex = 2;
            this._memoryCard.Text = "SD card/USB-stick";
            // 
            // _userAdmin
            // 
            this._userAdmin.AutoSize = true;
            this._userAdmin.Location = new System.Drawing.Point(106, 53);
            this._userAdmin.Name = "_userAdmin";
            this._userAdmin.Size = new System.Drawing.Size(119, 17);
            this._userAdmin.TabIndex = 7;
            this._userAdmin.Text = "User administration";
            // 
            // _setupChanged
            // 
            this._setupChanged.AutoSize = true;
            this._setupChanged.Location = new System.Drawing.Point(3, 28);
            this._setupChanged.Name = "_setupChanged";
            this._setupChanged.Size = new System.Drawing.Size(97, 17);
            this._setupChanged.TabIndex = 3;
            this._setupChanged.Text = "Setup changed";
            // 
            // _miscellaneous
            // 
            this._miscellaneous.AutoSize = true;
            this._miscellaneous.Location = new System.Drawing.Point(106, 28);
            this._miscellaneous.Name = "_miscellaneous";
            this._miscellaneous.Size = new System.Drawing.Size(93, 17);
            this._miscellaneous.TabIndex = 4;
            this._miscellaneous.Text = "Miscellaneous";
            // 
            // _service
            // 
            this._service.AutoSize = true;
            this._service.Location = new System.Drawing.Point(3, 53);
            this._service.Name = "_service";
            this._service.Size = new System.Drawing.Size(59, 17);
            this._service.TabIndex = 6;
            this._service.Text = "Service";
            // 
            // _messageAcknowledgement
            // 
            this._messageAcknowledgement.AutoSize = true;
            this._messageAcknowledgement.Location = new System.Drawing.Point(287, 28);
            this._messageAcknowledgement.Name = "_messageAcknowledgement";
            this._messageAcknowledgement.Size = new System.Drawing.Size(162, 17);
            this._messageAcknowledgement.TabIndex = 5;
            this._messageAcknowledgement.Text = "Message acknowledgement";
            // 
            // _userComment
            // 
            this._userComment.AutoSize = true;
            this._userComment.Location = new System.Drawing.Point(287, 78);
            this._userComment.Name = "_userComment";
            this._userComment.Size = new System.Drawing.Size(95, 17);
            this._userComment.TabIndex = 11;
            this._userComment.Text = "User comment";
            // 
            // _selfCalibration
            // 
            this._selfCalibration.AutoSize = true;
            this._selfCalibration.Location = new System.Drawing.Point(287, 53);
            this._selfCalibration.Name = "_selfCalibration";
            this._selfCalibration.Size = new System.Drawing.Size(96, 17);
            this._selfCalibration.TabIndex = 8;
            this._selfCalibration.Text = "Self calibration";
            // 
            // EventFilterPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(625, 400);
            this.Controls.Add(this._logbookCategoriesGroup);
            this.Controls.Add(this._eventCategoriesGroup);
            this.Name = "EventFilterPage";
            this.Size = new System.Drawing.Size(635, 405);
            ((System.ComponentModel.ISupportInitialize)(this._logbookCategoriesGroup)).EndInit();
            this._logbookCategoriesGroup.ResumeLayout(false);
            this._tableLayoutPanel2.ResumeLayout(false);
            this._tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._genericEvent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._programStop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._subProgramStop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._hardwareLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._AnalyzerCalibrationLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._basicProgramSampleEvent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardProgramSampleEvent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._programLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardProgramConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._subprogramConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._basicProgramConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._versionLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dianosisLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._AnalysatorEventLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._operationLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._calibrationLogbook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._eventCategoriesGroup)).EndInit();
            this._eventCategoriesGroup.ResumeLayout(false);
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._offLimitEvent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._digitalInputEvent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._batch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._powerOnOff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._memoryCard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._userAdmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._setupChanged)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._miscellaneous)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._service)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._messageAcknowledgement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._userComment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._selfCalibration)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
