namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    partial class AutomaticTriggerControl
    {
        private System.ComponentModel.IContainer components;

        private Infragistics.Win.UltraWinEditors.UltraCheckEditor activCheckEditor;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker dateTimePicker2;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;
        private Infragistics.Win.Misc.UltraLabel ultraLabel3;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor ultraComboEditor2;
        private Infragistics.Win.Misc.UltraLabel ultraLabel4;
        private Infragistics.Win.Misc.UltraLabel ultraLabel5;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditor1;
        private System.Windows.Forms.Panel repeatAllPanel;
        private System.Windows.Forms.Panel startTimePanel;
        private System.Windows.Forms.Panel startDayPanel;
        private Infragistics.Win.Misc.UltraLabel startDayLabel;
        private Infragistics.Win.Misc.UltraLabel startTimeLabel;
        private Infragistics.Win.Misc.UltraLabel repeatAllLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor startDayEditor;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker startTimeEditor;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker startDayTimeEditor;
        private Infragistics.Win.Misc.UltraLabel startdayTimeLabel;
        private System.Windows.Forms.Panel eventPeriodPanel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor eventPeriodEditor;
        private Infragistics.Win.Misc.UltraLabel eventPeriodLabel;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor repeatAllEditor;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private Infragistics.Win.Misc.UltraLabel batchReadOutLabel;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor batchCheckEditor;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker startTimeEditor2;
        private Infragistics.Win.Misc.UltraLabel startTimeLabel2;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            this.eventPeriodPanel = new System.Windows.Forms.Panel();
            this.batchCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.batchReadOutLabel = new Infragistics.Win.Misc.UltraLabel();
            this.eventPeriodEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.eventPeriodLabel = new Infragistics.Win.Misc.UltraLabel();
            this.startDayPanel = new System.Windows.Forms.Panel();
            this.startDayTimeEditor = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.startdayTimeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.startDayEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.startDayLabel = new Infragistics.Win.Misc.UltraLabel();
            this.startTimePanel = new System.Windows.Forms.Panel();
            this.startTimeEditor = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.startTimeLabel = new Infragistics.Win.Misc.UltraLabel();
            this.repeatAllPanel = new System.Windows.Forms.Panel();
            this.startTimeEditor2 = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.startTimeLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.repeatAllEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.repeatAllLabel = new Infragistics.Win.Misc.UltraLabel();
            this.activCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.dateTimePicker2 = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraComboEditor2 = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraCheckEditor1 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.eventPeriodPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.batchCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventPeriodEditor)).BeginInit();
            this.startDayPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startDayTimeEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDayEditor)).BeginInit();
            this.startTimePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startTimeEditor)).BeginInit();
            this.repeatAllPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startTimeEditor2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repeatAllEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.activCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimePicker2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraComboEditor2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditor1)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // eventPeriodPanel
            // 
            this.eventPeriodPanel.Controls.Add(this.batchCheckEditor);
            this.eventPeriodPanel.Controls.Add(this.batchReadOutLabel);
            this.eventPeriodPanel.Controls.Add(this.eventPeriodEditor);
            this.eventPeriodPanel.Controls.Add(this.eventPeriodLabel);
            this.eventPeriodPanel.Location = new System.Drawing.Point(3, 49);
            this.eventPeriodPanel.Name = "eventPeriodPanel";
            this.eventPeriodPanel.Size = new System.Drawing.Size(572, 24);
            this.eventPeriodPanel.TabIndex = 4;
            // 
            // batchCheckEditor
            // 
            this.batchCheckEditor.Enabled = false;
            this.batchCheckEditor.Location = new System.Drawing.Point(453, 3);
            this.batchCheckEditor.Name = "batchCheckEditor";
            this.batchCheckEditor.Size = new System.Drawing.Size(20, 20);
            this.batchCheckEditor.TabIndex = 4;
            this.batchCheckEditor.Visible = false;
            this.batchCheckEditor.CheckedChanged += new System.EventHandler(this.batchCheckEditor_CheckedChanged);
            // 
            // batchReadOutLabel
            // 
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Middle";
            this.batchReadOutLabel.Appearance = appearance1;
            this.batchReadOutLabel.Location = new System.Drawing.Point(300, 3);
            this.batchReadOutLabel.Name = "batchReadOutLabel";
            this.batchReadOutLabel.Size = new System.Drawing.Size(146, 17);
            this.batchReadOutLabel.TabIndex = 3;
            this.batchReadOutLabel.Text = "Zusätzlich Batch gesteuert:";
            this.batchReadOutLabel.Visible = false;
            // 
            // eventPeriodEditor
            // 
            this.eventPeriodEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            valueListItem1.DataValue = "ValueListItem0";
            valueListItem1.DisplayText = "Minütlich";
            valueListItem2.DataValue = "ValueListItem1";
            valueListItem2.DisplayText = "Stündlich";
            valueListItem3.DataValue = "ValueListItem2";
            valueListItem3.DisplayText = "Täglich";
            valueListItem4.DataValue = "ValueListItem3";
            valueListItem4.DisplayText = "Wöchentlich";
            valueListItem5.DataValue = "ValueListItem4";
            valueListItem5.DisplayText = "Monatlich";
            this.eventPeriodEditor.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5});
            this.eventPeriodEditor.Location = new System.Drawing.Point(117, 3);
            this.eventPeriodEditor.Name = "eventPeriodEditor";
            this.eventPeriodEditor.Size = new System.Drawing.Size(170, 21);
            this.eventPeriodEditor.TabIndex = 2;
            this.eventPeriodEditor.Text = "Minütlich";
            this.eventPeriodEditor.ValueChanged += new System.EventHandler(this.EventPeriodEditorOnValueChanged);
            // 
            // eventPeriodLabel
            // 
            appearance2.TextHAlignAsString = "Left";
            appearance2.TextVAlignAsString = "Middle";
            this.eventPeriodLabel.Appearance = appearance2;
            this.eventPeriodLabel.Location = new System.Drawing.Point(13, 3);
            this.eventPeriodLabel.Name = "eventPeriodLabel";
            this.eventPeriodLabel.Size = new System.Drawing.Size(100, 17);
            this.eventPeriodLabel.TabIndex = 0;
            this.eventPeriodLabel.Text = "Event cycle:";
            // 
            // startDayPanel
            // 
            this.startDayPanel.Controls.Add(this.startDayTimeEditor);
            this.startDayPanel.Controls.Add(this.startdayTimeLabel);
            this.startDayPanel.Controls.Add(this.startDayEditor);
            this.startDayPanel.Controls.Add(this.startDayLabel);
            this.startDayPanel.Location = new System.Drawing.Point(3, 139);
            this.startDayPanel.Name = "startDayPanel";
            this.startDayPanel.Size = new System.Drawing.Size(572, 24);
            this.startDayPanel.TabIndex = 3;
            // 
            // startDayTimeEditor
            // 
            this.startDayTimeEditor.Cursor = System.Windows.Forms.Cursors.Default;
            this.startDayTimeEditor.CustomFormat = "'                            'HH:mm:ss tt";
            this.startDayTimeEditor.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startDayTimeEditor.Location = new System.Drawing.Point(398, 2);
            this.startDayTimeEditor.Name = "startDayTimeEditor";
            this.startDayTimeEditor.ShowDropDown = false;
            this.startDayTimeEditor.ShowUpDown = true;
            this.startDayTimeEditor.Size = new System.Drawing.Size(170, 21);
            this.startDayTimeEditor.TabIndex = 7;
            this.startDayTimeEditor.TabKeyNavigationMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.TabKeyNavigationModes.EachField;
            this.startDayTimeEditor.Value = new System.DateTime(2010, 1, 21, 21, 33, 26, 0);
            this.startDayTimeEditor.ValueChanged += new System.EventHandler(this.startDayTimeEditor_ValueChanged);
            // 
            // startdayTimeLabel
            // 
            appearance3.TextVAlignAsString = "Middle";
            this.startdayTimeLabel.Appearance = appearance3;
            this.startdayTimeLabel.Location = new System.Drawing.Point(300, 4);
            this.startdayTimeLabel.Name = "startdayTimeLabel";
            this.startdayTimeLabel.Size = new System.Drawing.Size(100, 17);
            this.startdayTimeLabel.TabIndex = 2;
            this.startdayTimeLabel.Text = "Start time:";
            // 
            // startDayEditor
            // 
            this.startDayEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.startDayEditor.Location = new System.Drawing.Point(117, 3);
            this.startDayEditor.Name = "startDayEditor";
            this.startDayEditor.Size = new System.Drawing.Size(170, 21);
            this.startDayEditor.TabIndex = 5;
            this.startDayEditor.ValueChanged += new System.EventHandler(this.startDayEditor_ValueChanged);
            // 
            // startDayLabel
            // 
            appearance4.TextHAlignAsString = "Left";
            appearance4.TextVAlignAsString = "Middle";
            this.startDayLabel.Appearance = appearance4;
            this.startDayLabel.Location = new System.Drawing.Point(13, 4);
            this.startDayLabel.Name = "startDayLabel";
            this.startDayLabel.Size = new System.Drawing.Size(100, 17);
            this.startDayLabel.TabIndex = 0;
            this.startDayLabel.Text = "Start day:";
            // 
            // startTimePanel
            // 
            this.startTimePanel.Controls.Add(this.startTimeEditor);
            this.startTimePanel.Controls.Add(this.startTimeLabel);
            this.startTimePanel.Location = new System.Drawing.Point(3, 109);
            this.startTimePanel.Name = "startTimePanel";
            this.startTimePanel.Size = new System.Drawing.Size(572, 24);
            this.startTimePanel.TabIndex = 2;
            // 
            // startTimeEditor
            // 
            this.startTimeEditor.Cursor = System.Windows.Forms.Cursors.Default;
            this.startTimeEditor.CustomFormat = "'                            'hh:mm:ss tt";
            this.startTimeEditor.DisabledForeColor = System.Drawing.SystemColors.ControlDark;
            this.startTimeEditor.FixedWidth = false;
            this.startTimeEditor.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startTimeEditor.Location = new System.Drawing.Point(117, 4);
            this.startTimeEditor.Name = "startTimeEditor";
            this.startTimeEditor.ShowDropDown = false;
            this.startTimeEditor.ShowUpDown = true;
            this.startTimeEditor.Size = new System.Drawing.Size(170, 20);
            this.startTimeEditor.TabIndex = 4;
            this.startTimeEditor.TabKeyNavigationMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.TabKeyNavigationModes.EachField;
            this.startTimeEditor.ValueChanged += new System.EventHandler(this.startTimeEditor_ValueChanged);
            // 
            // startTimeLabel
            // 
            appearance5.TextHAlignAsString = "Left";
            appearance5.TextVAlignAsString = "Middle";
            this.startTimeLabel.Appearance = appearance5;
            this.startTimeLabel.Location = new System.Drawing.Point(13, 4);
            this.startTimeLabel.Name = "startTimeLabel";
            this.startTimeLabel.Size = new System.Drawing.Size(100, 17);
            this.startTimeLabel.TabIndex = 0;
            this.startTimeLabel.Text = "Start time:";
            // 
            // repeatAllPanel
            // 
            this.repeatAllPanel.Controls.Add(this.startTimeEditor2);
            this.repeatAllPanel.Controls.Add(this.startTimeLabel2);
            this.repeatAllPanel.Controls.Add(this.repeatAllEditor);
            this.repeatAllPanel.Controls.Add(this.repeatAllLabel);
            this.repeatAllPanel.Location = new System.Drawing.Point(3, 79);
            this.repeatAllPanel.Name = "repeatAllPanel";
            this.repeatAllPanel.Size = new System.Drawing.Size(572, 24);
            this.repeatAllPanel.TabIndex = 1;
            // 
            // startTimeEditor2
            // 
            this.startTimeEditor2.Cursor = System.Windows.Forms.Cursors.Default;
            this.startTimeEditor2.CustomFormat = "'                            'HH:mm:ss tt";
            this.startTimeEditor2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startTimeEditor2.Location = new System.Drawing.Point(398, 2);
            this.startTimeEditor2.Name = "startTimeEditor2";
            this.startTimeEditor2.ShowDropDown = false;
            this.startTimeEditor2.ShowUpDown = true;
            this.startTimeEditor2.Size = new System.Drawing.Size(170, 21);
            this.startTimeEditor2.TabIndex = 6;
            this.startTimeEditor2.TabKeyNavigationMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.TabKeyNavigationModes.EachField;
            this.startTimeEditor2.Value = new System.DateTime(2010, 1, 21, 21, 33, 26, 0);
            this.startTimeEditor2.ValueChanged += new System.EventHandler(this.startTimeEditor2_ValueChanged);
            // 
            // startTimeLabel2
            // 
            appearance6.TextVAlignAsString = "Middle";
            this.startTimeLabel2.Appearance = appearance6;
            this.startTimeLabel2.Location = new System.Drawing.Point(300, 4);
            this.startTimeLabel2.Name = "startTimeLabel2";
            this.startTimeLabel2.Size = new System.Drawing.Size(120, 17);
            this.startTimeLabel2.TabIndex = 10;
            this.startTimeLabel2.Text = "Start time:";
            // 
            // repeatAllEditor
            // 
            this.repeatAllEditor.Location = new System.Drawing.Point(117, 3);
            this.repeatAllEditor.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            this.repeatAllEditor.MaskInput = "nn";
            this.repeatAllEditor.MaxValue = 59;
            this.repeatAllEditor.MinValue = 1;
            this.repeatAllEditor.Name = "repeatAllEditor";
            this.repeatAllEditor.PromptChar = ' ';
            this.repeatAllEditor.Size = new System.Drawing.Size(170, 21);
            this.repeatAllEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            this.repeatAllEditor.SpinIncrement = 1;
            this.repeatAllEditor.TabIndex = 3;
            this.repeatAllEditor.Value = 1;
            this.repeatAllEditor.ValueChanged += new System.EventHandler(this.repeatAllEditor_ValueChanged);
            this.repeatAllEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.repeatAllEditor_KeyDown);
            // 
            // repeatAllLabel
            // 
            appearance7.TextHAlignAsString = "Left";
            appearance7.TextVAlignAsString = "Middle";
            this.repeatAllLabel.Appearance = appearance7;
            this.repeatAllLabel.Location = new System.Drawing.Point(13, 3);
            this.repeatAllLabel.Name = "repeatAllLabel";
            this.repeatAllLabel.Size = new System.Drawing.Size(100, 17);
            this.repeatAllLabel.TabIndex = 0;
            this.repeatAllLabel.Text = "Repeat all:";
            // 
            // activCheckEditor
            // 
            this.activCheckEditor.Checked = true;
            this.activCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this.activCheckEditor.Location = new System.Drawing.Point(15, 10);
            this.activCheckEditor.Name = "activCheckEditor";
            this.activCheckEditor.Size = new System.Drawing.Size(98, 27);
            this.activCheckEditor.TabIndex = 1;
            this.activCheckEditor.Text = "Activ";
            this.activCheckEditor.CheckedChanged += new System.EventHandler(this.ActivCheckEditorOnCheckedChanged);
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePicker2.Location = new System.Drawing.Point(155, 73);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(45, 23);
            this.dateTimePicker2.TabIndex = 9;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Location = new System.Drawing.Point(113, 73);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(42, 23);
            this.ultraLabel1.TabIndex = 8;
            this.ultraLabel1.Text = "Start time:";
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.Location = new System.Drawing.Point(0, 73);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(52, 23);
            this.ultraLabel2.TabIndex = 7;
            this.ultraLabel2.Text = "Start day:";
            // 
            // ultraLabel3
            // 
            this.ultraLabel3.Location = new System.Drawing.Point(0, 50);
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.Size = new System.Drawing.Size(52, 23);
            this.ultraLabel3.TabIndex = 6;
            this.ultraLabel3.Text = "Start time:";
            // 
            // ultraComboEditor2
            // 
            this.ultraComboEditor2.Location = new System.Drawing.Point(52, 4);
            this.ultraComboEditor2.Name = "ultraComboEditor2";
            this.ultraComboEditor2.Size = new System.Drawing.Size(61, 21);
            this.ultraComboEditor2.TabIndex = 5;
            this.ultraComboEditor2.Text = "ultraComboEditor1";
            // 
            // ultraLabel4
            // 
            this.ultraLabel4.Location = new System.Drawing.Point(0, 27);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.Size = new System.Drawing.Size(52, 23);
            this.ultraLabel4.TabIndex = 3;
            this.ultraLabel4.Text = "Repeat all:";
            // 
            // ultraLabel5
            // 
            this.ultraLabel5.Location = new System.Drawing.Point(0, 4);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.Size = new System.Drawing.Size(52, 23);
            this.ultraLabel5.TabIndex = 1;
            this.ultraLabel5.Text = "Event Period:";
            // 
            // ultraCheckEditor1
            // 
            this.ultraCheckEditor1.Location = new System.Drawing.Point(67, 108);
            this.ultraCheckEditor1.Name = "ultraCheckEditor1";
            this.ultraCheckEditor1.Size = new System.Drawing.Size(120, 20);
            this.ultraCheckEditor1.TabIndex = 0;
            this.ultraCheckEditor1.Text = "Activ";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.eventPeriodPanel);
            this.flowLayoutPanel1.Controls.Add(this.repeatAllPanel);
            this.flowLayoutPanel1.Controls.Add(this.startTimePanel);
            this.flowLayoutPanel1.Controls.Add(this.startDayPanel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(575, 170);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.activCheckEditor);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(572, 40);
            this.panel1.TabIndex = 0;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // AutomaticTriggerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "AutomaticTriggerControl";
            this.Size = new System.Drawing.Size(575, 170);
            this.eventPeriodPanel.ResumeLayout(false);
            this.eventPeriodPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.batchCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventPeriodEditor)).EndInit();
            this.startDayPanel.ResumeLayout(false);
            this.startDayPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startDayTimeEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDayEditor)).EndInit();
            this.startTimePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.startTimeEditor)).EndInit();
            this.repeatAllPanel.ResumeLayout(false);
            this.repeatAllPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.startTimeEditor2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repeatAllEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.activCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimePicker2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraComboEditor2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditor1)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
