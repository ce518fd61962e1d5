#pragma warning disable 108,114

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp
{
    public partial class ChannelScalePage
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
            this._ScaleYAxisCheckbox = new System.Windows.Forms.CheckBox();
            this._LogarithmicScaleCheckbox = new System.Windows.Forms.CheckBox();
            this._invertedCheckbox = new System.Windows.Forms.CheckBox();
            this._minimumLabel = new System.Windows.Forms.Label();
            this.m_minNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_minimumUnit = new System.Windows.Forms.Label();
            this._maximumLabel = new System.Windows.Forms.Label();
            this.m_maxNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_maximumUnit = new System.Windows.Forms.Label();
            this._scaleSpacingCheckbox = new System.Windows.Forms.CheckBox();
            this._scaleSpacingLabel = new System.Windows.Forms.Label();
            this.m_scaleSpacingNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_scaleSpacingUnit = new System.Windows.Forms.Label();
            this._yAxisLabel = new System.Windows.Forms.Label();
            this._helpLineOneCheckbox = new System.Windows.Forms.CheckBox();
            this.m_helpLineOneNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_helplineOneUnit = new System.Windows.Forms.Label();
            this._helpLineTwoCheckbox = new System.Windows.Forms.CheckBox();
            this.m_helpLineTwoNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_helplineTwoUnit = new System.Windows.Forms.Label();
            this._helpLineThreeCheckbox = new System.Windows.Forms.CheckBox();
            this.m_helpLineThreeNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_helplineThreeUnit = new System.Windows.Forms.Label();
            this.m_yAxisCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._groupBox = new System.Windows.Forms.GroupBox();
            this._tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._gridIntervalLabel = new System.Windows.Forms.Label();
            this._gridInterval = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._gridLayoutDropDownList = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._gridIntervalUnitLabel = new System.Windows.Forms.Label();
            this._gridLabel = new System.Windows.Forms.Label();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._automaticScalingCheckbox = new System.Windows.Forms.CheckBox();
            this._allowExponentialLabels = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_minNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_scaleSpacingNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineOneNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineTwoNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineThreeNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_yAxisCombobox)).BeginInit();
            this._groupBox.SuspendLayout();
            this._tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridLayoutDropDownList)).BeginInit();
            this._tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // _ScaleYAxisCheckbox
            //
            this._ScaleYAxisCheckbox.AutoSize = true;
            this._ScaleYAxisCheckbox.Location = new System.Drawing.Point(3, 3);
            this._ScaleYAxisCheckbox.Name = "_ScaleYAxisCheckbox";
            this._ScaleYAxisCheckbox.Size = new System.Drawing.Size(146, 17);
            this._ScaleYAxisCheckbox.TabIndex = 0;
            this._ScaleYAxisCheckbox.Text = "&Scale y-Axis to max value";
            this._ScaleYAxisCheckbox.UseVisualStyleBackColor = true;
            this._ScaleYAxisCheckbox.CheckedChanged += new System.EventHandler(this.OnScaleYAxisCheckedChanged);
            //
            // _LogarithmicScaleCheckbox
            //
            this._LogarithmicScaleCheckbox.AutoSize = true;
            this._LogarithmicScaleCheckbox.Location = new System.Drawing.Point(3, 26);
            this._LogarithmicScaleCheckbox.Name = "_LogarithmicScaleCheckbox";
            this._LogarithmicScaleCheckbox.Size = new System.Drawing.Size(108, 17);
            this._LogarithmicScaleCheckbox.TabIndex = 2;
            this._LogarithmicScaleCheckbox.Text = "&Logarithmic scale";
            this._LogarithmicScaleCheckbox.UseVisualStyleBackColor = true;
            //
            // _invertedCheckbox
            //
            this._invertedCheckbox.AutoSize = true;
            this._invertedCheckbox.Location = new System.Drawing.Point(155, 3);
            this._invertedCheckbox.Name = "_invertedCheckbox";
            this._invertedCheckbox.Size = new System.Drawing.Size(65, 17);
            this._invertedCheckbox.TabIndex = 1;
            this._invertedCheckbox.Text = "&Inverted";
            this._invertedCheckbox.UseVisualStyleBackColor = true;
            //
            // _minimumLabel
            //
            this._minimumLabel.AutoSize = true;
            this._minimumLabel.Location = new System.Drawing.Point(3, 6);
            this._minimumLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._minimumLabel.Name = "_minimumLabel";
            this._minimumLabel.Size = new System.Drawing.Size(51, 13);
            this._minimumLabel.TabIndex = 0;
            this._minimumLabel.Text = "Mi&nimum:";
            //
            // m_minNumericEditor
            //
            this.m_minNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_minNumericEditor.Location = new System.Drawing.Point(88, 3);
            this.m_minNumericEditor.MaskInput = "{double:-9.2}";
            this.m_minNumericEditor.Name = "m_minNumericEditor";
            this.m_minNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_minNumericEditor.PromptChar = ' ';
            this.m_minNumericEditor.Size = new System.Drawing.Size(234, 21);
            this.m_minNumericEditor.TabIndex = 1;
            //
            // m_minimumUnit
            //
            this.m_minimumUnit.AutoSize = true;
            this.m_minimumUnit.Location = new System.Drawing.Point(328, 6);
            this.m_minimumUnit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_minimumUnit.Name = "m_minimumUnit";
            this.m_minimumUnit.Size = new System.Drawing.Size(14, 13);
            this.m_minimumUnit.TabIndex = 2;
            this.m_minimumUnit.Text = "V";
            //
            // _maximumLabel
            //
            this._maximumLabel.AutoSize = true;
            this._maximumLabel.Location = new System.Drawing.Point(3, 33);
            this._maximumLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._maximumLabel.Name = "_maximumLabel";
            this._maximumLabel.Size = new System.Drawing.Size(54, 13);
            this._maximumLabel.TabIndex = 3;
            this._maximumLabel.Text = "Ma&ximum:";
            //
            // m_maxNumericEditor
            //
            this.m_maxNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_maxNumericEditor.Location = new System.Drawing.Point(88, 30);
            this.m_maxNumericEditor.MaskInput = "{double:-9.2}";
            this.m_maxNumericEditor.Name = "m_maxNumericEditor";
            this.m_maxNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_maxNumericEditor.PromptChar = ' ';
            this.m_maxNumericEditor.Size = new System.Drawing.Size(234, 21);
            this.m_maxNumericEditor.TabIndex = 4;
            //
            // m_maximumUnit
            //
            this.m_maximumUnit.AutoSize = true;
            this.m_maximumUnit.Location = new System.Drawing.Point(328, 33);
            this.m_maximumUnit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_maximumUnit.Name = "m_maximumUnit";
            this.m_maximumUnit.Size = new System.Drawing.Size(14, 13);
            this.m_maximumUnit.TabIndex = 5;
            this.m_maximumUnit.Text = "V";
            //
            // _scaleSpacingCheckbox
            //
            this._scaleSpacingCheckbox.AutoSize = true;
            this._tableLayoutPanel2.SetColumnSpan(this._scaleSpacingCheckbox, 3);
            this._scaleSpacingCheckbox.Location = new System.Drawing.Point(3, 57);
            this._scaleSpacingCheckbox.Name = "_scaleSpacingCheckbox";
            this._scaleSpacingCheckbox.Size = new System.Drawing.Size(195, 17);
            this._scaleSpacingCheckbox.TabIndex = 6;
            this._scaleSpacingCheckbox.Text = "S&cale spacing automatic generation";
            this._scaleSpacingCheckbox.UseVisualStyleBackColor = true;
            this._scaleSpacingCheckbox.CheckedChanged += new System.EventHandler(this.OnScaleSpacingCheckedChanged);
            //
            // _scaleSpacingLabel
            //
            this._scaleSpacingLabel.AutoSize = true;
            this._scaleSpacingLabel.Location = new System.Drawing.Point(3, 83);
            this._scaleSpacingLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._scaleSpacingLabel.Name = "_scaleSpacingLabel";
            this._scaleSpacingLabel.Size = new System.Drawing.Size(77, 13);
            this._scaleSpacingLabel.TabIndex = 7;
            this._scaleSpacingLabel.Text = "Scale s&pacing:";
            //
            // m_scaleSpacingNumericEditor
            //
            this.m_scaleSpacingNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_scaleSpacingNumericEditor.Location = new System.Drawing.Point(88, 80);
            this.m_scaleSpacingNumericEditor.MaskInput = "{double:-9.2}";
            this.m_scaleSpacingNumericEditor.Name = "m_scaleSpacingNumericEditor";
            this.m_scaleSpacingNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_scaleSpacingNumericEditor.PromptChar = ' ';
            this.m_scaleSpacingNumericEditor.Size = new System.Drawing.Size(234, 21);
            this.m_scaleSpacingNumericEditor.TabIndex = 8;
            //
            // m_scaleSpacingUnit
            //
            this.m_scaleSpacingUnit.AutoSize = true;
            this.m_scaleSpacingUnit.Location = new System.Drawing.Point(328, 83);
            this.m_scaleSpacingUnit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_scaleSpacingUnit.Name = "m_scaleSpacingUnit";
            this.m_scaleSpacingUnit.Size = new System.Drawing.Size(14, 13);
            this.m_scaleSpacingUnit.TabIndex = 9;
            this.m_scaleSpacingUnit.Text = "V";
            //
            // _yAxisLabel
            //
            this._yAxisLabel.AutoSize = true;
            this._yAxisLabel.Location = new System.Drawing.Point(3, 110);
            this._yAxisLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._yAxisLabel.Name = "_yAxisLabel";
            this._yAxisLabel.Size = new System.Drawing.Size(37, 13);
            this._yAxisLabel.TabIndex = 10;
            this._yAxisLabel.Text = "y-&Axis:";
            //
            // _helpLineOneCheckbox
            //
            this._helpLineOneCheckbox.AutoSize = true;
            this._helpLineOneCheckbox.Location = new System.Drawing.Point(3, 134);
            this._helpLineOneCheckbox.Name = "_helpLineOneCheckbox";
            this._helpLineOneCheckbox.Size = new System.Drawing.Size(79, 17);
            this._helpLineOneCheckbox.TabIndex = 12;
            this._helpLineOneCheckbox.Tag = "9";
            this._helpLineOneCheckbox.Text = "Help line 1:";
            this._helpLineOneCheckbox.UseVisualStyleBackColor = true;
            this._helpLineOneCheckbox.CheckedChanged += new System.EventHandler(this.OnHelpLineOneCheckedChanged);
            //
            // m_helpLineOneNumericEditor
            //
            this.m_helpLineOneNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_helpLineOneNumericEditor.Location = new System.Drawing.Point(88, 134);
            this.m_helpLineOneNumericEditor.MaskInput = "{double:-9.2}";
            this.m_helpLineOneNumericEditor.Name = "m_helpLineOneNumericEditor";
            this.m_helpLineOneNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_helpLineOneNumericEditor.PromptChar = ' ';
            this.m_helpLineOneNumericEditor.Size = new System.Drawing.Size(234, 21);
            this.m_helpLineOneNumericEditor.TabIndex = 13;
            //
            // m_helplineOneUnit
            //
            this.m_helplineOneUnit.AutoSize = true;
            this.m_helplineOneUnit.Location = new System.Drawing.Point(328, 137);
            this.m_helplineOneUnit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_helplineOneUnit.Name = "m_helplineOneUnit";
            this.m_helplineOneUnit.Size = new System.Drawing.Size(14, 13);
            this.m_helplineOneUnit.TabIndex = 14;
            this.m_helplineOneUnit.Text = "V";
            //
            // _helpLineTwoCheckbox
            //
            this._helpLineTwoCheckbox.AutoSize = true;
            this._helpLineTwoCheckbox.Location = new System.Drawing.Point(3, 161);
            this._helpLineTwoCheckbox.Name = "_helpLineTwoCheckbox";
            this._helpLineTwoCheckbox.Size = new System.Drawing.Size(79, 17);
            this._helpLineTwoCheckbox.TabIndex = 15;
            this._helpLineTwoCheckbox.Text = "Help line 2:";
            this._helpLineTwoCheckbox.UseVisualStyleBackColor = true;
            this._helpLineTwoCheckbox.CheckedChanged += new System.EventHandler(this.OnHelpLineTwoCheckedChanged);
            //
            // m_helpLineTwoNumericEditor
            //
            this.m_helpLineTwoNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_helpLineTwoNumericEditor.Location = new System.Drawing.Point(88, 161);
            this.m_helpLineTwoNumericEditor.MaskInput = "{double:-9.2}";
            this.m_helpLineTwoNumericEditor.Name = "m_helpLineTwoNumericEditor";
            this.m_helpLineTwoNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_helpLineTwoNumericEditor.PromptChar = ' ';
            this.m_helpLineTwoNumericEditor.Size = new System.Drawing.Size(234, 21);
            this.m_helpLineTwoNumericEditor.TabIndex = 16;
            //
            // m_helplineTwoUnit
            //
            this.m_helplineTwoUnit.AutoSize = true;
            this.m_helplineTwoUnit.Location = new System.Drawing.Point(328, 164);
            this.m_helplineTwoUnit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_helplineTwoUnit.Name = "m_helplineTwoUnit";
            this.m_helplineTwoUnit.Size = new System.Drawing.Size(14, 13);
            this.m_helplineTwoUnit.TabIndex = 17;
            this.m_helplineTwoUnit.Text = "V";
            //
            // _helpLineThreeCheckbox
            //
            this._helpLineThreeCheckbox.AutoSize = true;
            this._helpLineThreeCheckbox.Location = new System.Drawing.Point(3, 188);
            this._helpLineThreeCheckbox.Name = "_helpLineThreeCheckbox";
            this._helpLineThreeCheckbox.Size = new System.Drawing.Size(79, 17);
            this._helpLineThreeCheckbox.TabIndex = 18;
            this._helpLineThreeCheckbox.Text = "Help line 3:";
            this._helpLineThreeCheckbox.UseVisualStyleBackColor = true;
            this._helpLineThreeCheckbox.CheckedChanged += new System.EventHandler(this.OnHelpLineThreeCheckedChanged);
            //
            // m_helpLineThreeNumericEditor
            //
            this.m_helpLineThreeNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_helpLineThreeNumericEditor.Location = new System.Drawing.Point(88, 188);
            this.m_helpLineThreeNumericEditor.MaskInput = "{double:-9.2}";
            this.m_helpLineThreeNumericEditor.Name = "m_helpLineThreeNumericEditor";
            this.m_helpLineThreeNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.m_helpLineThreeNumericEditor.PromptChar = ' ';
            this.m_helpLineThreeNumericEditor.Size = new System.Drawing.Size(234, 21);
            this.m_helpLineThreeNumericEditor.TabIndex = 19;
            //
            // m_helplineThreeUnit
            //
            this.m_helplineThreeUnit.AutoSize = true;
            this.m_helplineThreeUnit.Location = new System.Drawing.Point(328, 191);
            this.m_helplineThreeUnit.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_helplineThreeUnit.Name = "m_helplineThreeUnit";
            this.m_helplineThreeUnit.Size = new System.Drawing.Size(14, 13);
            this.m_helplineThreeUnit.TabIndex = 20;
            this.m_helplineThreeUnit.Text = "V";
            //
            // m_yAxisCombobox
            //
            this.m_yAxisCombobox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_yAxisCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_yAxisCombobox.Location = new System.Drawing.Point(88, 107);
            this.m_yAxisCombobox.Name = "m_yAxisCombobox";
            this.m_yAxisCombobox.Size = new System.Drawing.Size(234, 21);
            this.m_yAxisCombobox.TabIndex = 11;
            //
            // _groupBox
            //
            this._groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._groupBox.Controls.Add(this._tableLayoutPanel2);
            this._groupBox.Controls.Add(this._tableLayoutPanel1);
            this._groupBox.Location = new System.Drawing.Point(4, 0);
            this._groupBox.Name = "_groupBox";
            this._groupBox.Size = new System.Drawing.Size(392, 362);
            this._groupBox.TabIndex = 0;
            this._groupBox.TabStop = false;
            this._groupBox.Text = "Scale/y-Axis";
            //
            // _tableLayoutPanel2
            //
            this._tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel2.ColumnCount = 3;
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this._tableLayoutPanel2.Controls.Add(this._gridIntervalLabel, 0, 9);
            this._tableLayoutPanel2.Controls.Add(this._minimumLabel, 0, 0);
            this._tableLayoutPanel2.Controls.Add(this.m_minNumericEditor, 1, 0);
            this._tableLayoutPanel2.Controls.Add(this.m_helplineThreeUnit, 2, 7);
            this._tableLayoutPanel2.Controls.Add(this.m_yAxisCombobox, 1, 4);
            this._tableLayoutPanel2.Controls.Add(this.m_helpLineThreeNumericEditor, 1, 7);
            this._tableLayoutPanel2.Controls.Add(this.m_minimumUnit, 2, 0);
            this._tableLayoutPanel2.Controls.Add(this._helpLineThreeCheckbox, 0, 7);
            this._tableLayoutPanel2.Controls.Add(this._maximumLabel, 0, 1);
            this._tableLayoutPanel2.Controls.Add(this.m_helplineTwoUnit, 2, 6);
            this._tableLayoutPanel2.Controls.Add(this.m_maxNumericEditor, 1, 1);
            this._tableLayoutPanel2.Controls.Add(this.m_helpLineTwoNumericEditor, 1, 6);
            this._tableLayoutPanel2.Controls.Add(this.m_maximumUnit, 2, 1);
            this._tableLayoutPanel2.Controls.Add(this._helpLineTwoCheckbox, 0, 6);
            this._tableLayoutPanel2.Controls.Add(this._scaleSpacingCheckbox, 0, 2);
            this._tableLayoutPanel2.Controls.Add(this.m_helplineOneUnit, 2, 5);
            this._tableLayoutPanel2.Controls.Add(this._scaleSpacingLabel, 0, 3);
            this._tableLayoutPanel2.Controls.Add(this.m_helpLineOneNumericEditor, 1, 5);
            this._tableLayoutPanel2.Controls.Add(this.m_scaleSpacingNumericEditor, 1, 3);
            this._tableLayoutPanel2.Controls.Add(this._helpLineOneCheckbox, 0, 5);
            this._tableLayoutPanel2.Controls.Add(this.m_scaleSpacingUnit, 2, 3);
            this._tableLayoutPanel2.Controls.Add(this._yAxisLabel, 0, 4);
            this._tableLayoutPanel2.Controls.Add(this._gridInterval, 1, 9);
            this._tableLayoutPanel2.Controls.Add(this._gridLayoutDropDownList, 1, 8);
            this._tableLayoutPanel2.Controls.Add(this._gridIntervalUnitLabel, 2, 9);
            this._tableLayoutPanel2.Controls.Add(this._gridLabel, 0, 8);
            this._tableLayoutPanel2.Location = new System.Drawing.Point(14, 90);
            this._tableLayoutPanel2.Name = "_tableLayoutPanel2";
            this._tableLayoutPanel2.RowCount = 10;
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.Size = new System.Drawing.Size(375, 266);
            this._tableLayoutPanel2.TabIndex = 1;
            //
            // _gridIntervalLabel
            //
            this._gridIntervalLabel.AutoSize = true;
            this._gridIntervalLabel.Location = new System.Drawing.Point(3, 245);
            this._gridIntervalLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._gridIntervalLabel.Name = "_gridIntervalLabel";
            this._gridIntervalLabel.Size = new System.Drawing.Size(69, 13);
            this._gridIntervalLabel.TabIndex = 23;
            this._gridIntervalLabel.Text = "Grid spacing:";
            //
            // _gridInterval
            //
            this._gridInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridInterval.Location = new System.Drawing.Point(88, 242);
            this._gridInterval.MaskInput = "{double:-9.2}";
            this._gridInterval.Name = "_gridInterval";
            this._gridInterval.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this._gridInterval.PromptChar = ' ';
            this._gridInterval.Size = new System.Drawing.Size(234, 21);
            this._gridInterval.TabIndex = 24;
            //
            // _gridLayoutDropDownList
            //
            this._gridLayoutDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridLayoutDropDownList.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._gridLayoutDropDownList.Location = new System.Drawing.Point(88, 215);
            this._gridLayoutDropDownList.Name = "_gridLayoutDropDownList";
            this._gridLayoutDropDownList.Size = new System.Drawing.Size(234, 21);
            this._gridLayoutDropDownList.TabIndex = 22;
            this._gridLayoutDropDownList.ValueChanged += new System.EventHandler(this.GridLayoutDropDownListOnValueChanged);
            //
            // _gridIntervalUnitLabel
            //
            this._gridIntervalUnitLabel.AutoSize = true;
            this._gridIntervalUnitLabel.Location = new System.Drawing.Point(328, 245);
            this._gridIntervalUnitLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._gridIntervalUnitLabel.Name = "_gridIntervalUnitLabel";
            this._gridIntervalUnitLabel.Size = new System.Drawing.Size(14, 13);
            this._gridIntervalUnitLabel.TabIndex = 25;
            this._gridIntervalUnitLabel.Text = "V";
            //
            // _gridLabel
            //
            this._gridLabel.AutoSize = true;
            this._gridLabel.Location = new System.Drawing.Point(3, 218);
            this._gridLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._gridLabel.Name = "_gridLabel";
            this._gridLabel.Size = new System.Drawing.Size(29, 13);
            this._gridLabel.TabIndex = 21;
            this._gridLabel.Text = "Grid:";
            //
            // _tableLayoutPanel1
            //
            this._tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel1.ColumnCount = 2;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.Controls.Add(this._ScaleYAxisCheckbox, 0, 0);
            this._tableLayoutPanel1.Controls.Add(this._automaticScalingCheckbox, 0, 2);
            this._tableLayoutPanel1.Controls.Add(this._allowExponentialLabels, 1, 1);
            this._tableLayoutPanel1.Controls.Add(this._invertedCheckbox, 1, 0);
            this._tableLayoutPanel1.Controls.Add(this._LogarithmicScaleCheckbox, 0, 1);
            this._tableLayoutPanel1.Location = new System.Drawing.Point(14, 18);
            this._tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 3;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel1.Size = new System.Drawing.Size(375, 66);
            this._tableLayoutPanel1.TabIndex = 0;
            //
            // _automaticScalingCheckbox
            //
            this._automaticScalingCheckbox.AutoSize = true;
            this._automaticScalingCheckbox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._automaticScalingCheckbox.Location = new System.Drawing.Point(3, 49);
            this._automaticScalingCheckbox.Name = "_automaticScalingCheckbox";
            this._automaticScalingCheckbox.Size = new System.Drawing.Size(109, 17);
            this._automaticScalingCheckbox.TabIndex = 4;
            this._automaticScalingCheckbox.Text = "&Automatic scaling";
            this._automaticScalingCheckbox.UseVisualStyleBackColor = true;
            this._automaticScalingCheckbox.CheckedChanged += new System.EventHandler(this.OnAutomaticScalingCheckedChanged);
            //
            // _allowExponentialLabels
            //
            this._allowExponentialLabels.AutoSize = true;
            this._allowExponentialLabels.Location = new System.Drawing.Point(155, 26);
            this._allowExponentialLabels.Name = "_allowExponentialLabels";
            this._allowExponentialLabels.Size = new System.Drawing.Size(122, 17);
            this._allowExponentialLabels.TabIndex = 3;
            this._allowExponentialLabels.Text = "Exponential notation";
            this._allowExponentialLabels.UseVisualStyleBackColor = true;
            //
            // ChannelScalePage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBox);
            this.Name = "ChannelScalePage";
            this.Size = new System.Drawing.Size(400, 365);
            ((System.ComponentModel.ISupportInitialize)(this.m_minNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_scaleSpacingNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineOneNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineTwoNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineThreeNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_yAxisCombobox)).EndInit();
            this._groupBox.ResumeLayout(false);
            this._tableLayoutPanel2.ResumeLayout(false);
            this._tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridLayoutDropDownList)).EndInit();
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.CheckBox _ScaleYAxisCheckbox;
        private System.Windows.Forms.CheckBox _LogarithmicScaleCheckbox;
        private System.Windows.Forms.CheckBox _invertedCheckbox;
        private System.Windows.Forms.Label _minimumLabel;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_minNumericEditor;
        private System.Windows.Forms.Label m_minimumUnit;
        private System.Windows.Forms.Label _maximumLabel;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_maxNumericEditor;
        private System.Windows.Forms.Label m_maximumUnit;
        private System.Windows.Forms.CheckBox _scaleSpacingCheckbox;
        private System.Windows.Forms.Label _scaleSpacingLabel;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_scaleSpacingNumericEditor;
        private System.Windows.Forms.Label m_scaleSpacingUnit;
        private System.Windows.Forms.Label _yAxisLabel;
        private System.Windows.Forms.CheckBox _helpLineOneCheckbox;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_helpLineOneNumericEditor;
        private System.Windows.Forms.Label m_helplineOneUnit;
        private System.Windows.Forms.CheckBox _helpLineTwoCheckbox;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_helpLineTwoNumericEditor;
        private System.Windows.Forms.Label m_helplineTwoUnit;
        private System.Windows.Forms.CheckBox _helpLineThreeCheckbox;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor m_helpLineThreeNumericEditor;
        private System.Windows.Forms.Label m_helplineThreeUnit;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_yAxisCombobox;
        private System.Windows.Forms.GroupBox _groupBox;
        private System.Windows.Forms.CheckBox _automaticScalingCheckbox;
        private System.Windows.Forms.CheckBox _allowExponentialLabels;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel2;
        private System.Windows.Forms.Label _gridIntervalLabel;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor _gridInterval;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _gridLayoutDropDownList;
        private System.Windows.Forms.Label _gridIntervalUnitLabel;
        private System.Windows.Forms.Label _gridLabel;
    }
}
