using RenbeTra.SmartFieldPackEditor.DateTimePack;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector
{
    partial class PeriodSelector
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_FromDate;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_ToDate;
        private System.Windows.Forms.Label _fromLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_Range;
        private System.Windows.Forms.Label _rangeLabel;
        private System.Windows.Forms.Label _toLabel;
        private System.Windows.Forms.GroupBox _groupBox;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox _startTimeWrongPictureBox;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox _stopTimeWrongPictureBox;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager _toolTipManager;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._rangeLabel = new System.Windows.Forms.Label();
            this.m_FromDate = new DateTimePicker();
            this.m_ToDate = new DateTimePicker();
            this._fromLabel = new System.Windows.Forms.Label();
            this._toLabel = new System.Windows.Forms.Label();
            this._groupBox = new System.Windows.Forms.GroupBox();
            this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_Range = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._startTimeWrongPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this._stopTimeWrongPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this._toolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_FromDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ToDate)).BeginInit();
            this._groupBox.SuspendLayout();
            this._flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Range)).BeginInit();
            this.SuspendLayout();
            // 
            // _rangeLabel
            // 
            this._rangeLabel.AutoSize = true;
            this._rangeLabel.Location = new System.Drawing.Point(3, 11);
            this._rangeLabel.Margin = new System.Windows.Forms.Padding(3, 11, 3, 0);
            this._rangeLabel.Name = "_rangeLabel";
            this._rangeLabel.Size = new System.Drawing.Size(42, 13);
            this._rangeLabel.TabIndex = 0;
            this._rangeLabel.Text = "Range:";
            this._rangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_FromDate
            // 
            this.m_FromDate.CustomFormat = "G";
            this.m_FromDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_FromDate.JumpToNextFieldOnEdition = true;
            this.m_FromDate.Location = new System.Drawing.Point(256, 7);
            this.m_FromDate.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.m_FromDate.Name = "m_FromDate";
            this.m_FromDate.ShowCalendarTodayButton = true;
            this.m_FromDate.Size = new System.Drawing.Size(160, 21);
            this.m_FromDate.TabIndex = 2;
            this.m_FromDate.Value = null;
            this.m_FromDate.ValueChanged += new System.EventHandler(this.OnFromDateValueChanged);
            this.m_FromDate.CloseUp += new RenbeTra.SmartFieldPackEditor.DropDownButtonField.DropDownEventHandler(this.OnFromValueCloseUp);            
            // 
            // m_ToDate
            // 
            this.m_ToDate.CustomFormat = "G";
            this.m_ToDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_ToDate.JumpToNextFieldOnEdition = true;
            this.m_ToDate.Location = new System.Drawing.Point(489, 7);
            this.m_ToDate.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.m_ToDate.Name = "m_ToDate";
            this.m_ToDate.ShowCalendarTodayButton = true;
            this.m_ToDate.Size = new System.Drawing.Size(160, 21);
            this.m_ToDate.TabIndex = 3;
            this.m_ToDate.Value = null;
            this.m_ToDate.ValueChanged += new System.EventHandler(this.OnToDateValueChanged);
            this.m_ToDate.CloseUp += new RenbeTra.SmartFieldPackEditor.DropDownButtonField.DropDownEventHandler(this.OnToValueCloseUp); 
            // 
            // _fromLabel
            // 
            this._fromLabel.AutoSize = true;
            this._fromLabel.Location = new System.Drawing.Point(217, 11);
            this._fromLabel.Margin = new System.Windows.Forms.Padding(3, 11, 3, 0);
            this._fromLabel.Name = "_fromLabel";
            this._fromLabel.Size = new System.Drawing.Size(33, 13);
            this._fromLabel.TabIndex = 4;
            this._fromLabel.Text = "From:";
            this._fromLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _toLabel
            // 
            this._toLabel.AutoSize = true;
            this._toLabel.Location = new System.Drawing.Point(460, 11);
            this._toLabel.Margin = new System.Windows.Forms.Padding(3, 11, 3, 0);
            this._toLabel.Name = "_toLabel";
            this._toLabel.Size = new System.Drawing.Size(23, 13);
            this._toLabel.TabIndex = 5;
            this._toLabel.Text = "To:";
            this._toLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _groupBox
            // 
            this._groupBox.Controls.Add(this._flowLayoutPanel);
            this._groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupBox.Location = new System.Drawing.Point(0, 0);
            this._groupBox.Name = "_groupBox";
            this._groupBox.Size = new System.Drawing.Size(716, 55);
            this._groupBox.TabIndex = 6;
            this._groupBox.TabStop = false;
            this._groupBox.Text = "Period";
            // 
            // _flowLayoutPanel
            // 
            this._flowLayoutPanel.Controls.Add(this._rangeLabel);
            this._flowLayoutPanel.Controls.Add(this.m_Range);
            this._flowLayoutPanel.Controls.Add(this._fromLabel);
            this._flowLayoutPanel.Controls.Add(this.m_FromDate);
            this._flowLayoutPanel.Controls.Add(this._startTimeWrongPictureBox);
            this._flowLayoutPanel.Controls.Add(this._toLabel);
            this._flowLayoutPanel.Controls.Add(this.m_ToDate);
            this._flowLayoutPanel.Controls.Add(this._stopTimeWrongPictureBox);
            this._flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            this._flowLayoutPanel.Size = new System.Drawing.Size(710, 36);
            this._flowLayoutPanel.TabIndex = 8;
            // 
            // m_Range
            // 
            this.m_Range.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_Range.Location = new System.Drawing.Point(51, 7);
            this.m_Range.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.m_Range.MaxDropDownItems = 12;
            this.m_Range.Name = "m_Range";
            this.m_Range.Size = new System.Drawing.Size(160, 21);
            this.m_Range.TabIndex = 1;
            this.m_Range.SelectionChanged += new System.EventHandler(this.OnRangeSelectionChanged);
            // 
            // _startTimeWrongPictureBox
            // 
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this._startTimeWrongPictureBox.Appearance = appearance1;
            this._startTimeWrongPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this._startTimeWrongPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._startTimeWrongPictureBox.Location = new System.Drawing.Point(422, 1);
            this._startTimeWrongPictureBox.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this._startTimeWrongPictureBox.Name = "_startTimeWrongPictureBox";
            this._startTimeWrongPictureBox.Size = new System.Drawing.Size(32, 32);
            this._startTimeWrongPictureBox.TabIndex = 7;
            // 
            // _stopTimeWrongPictureBox
            // 
            appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance2.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this._stopTimeWrongPictureBox.Appearance = appearance2;
            this._stopTimeWrongPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this._stopTimeWrongPictureBox.Location = new System.Drawing.Point(655, 1);
            this._stopTimeWrongPictureBox.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this._stopTimeWrongPictureBox.Name = "_stopTimeWrongPictureBox";
            this._stopTimeWrongPictureBox.Size = new System.Drawing.Size(32, 32);
            this._stopTimeWrongPictureBox.TabIndex = 6;
            // 
            // _toolTipManager
            // 
            this._toolTipManager.ContainingControl = this;
            // 
            // PeriodSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBox);
            this.Name = "PeriodSelector";
            this.Size = new System.Drawing.Size(716, 55);
            ((System.ComponentModel.ISupportInitialize)(this.m_FromDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ToDate)).EndInit();
            this._groupBox.ResumeLayout(false);
            this._flowLayoutPanel.ResumeLayout(false);
            this._flowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Range)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
