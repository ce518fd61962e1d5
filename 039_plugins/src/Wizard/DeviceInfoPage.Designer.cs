namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
    internal partial class DeviceInfoPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.m_deviceGroupBox = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._deviceAssignmentCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._assignedDeviceDropDown = new Infragistics.Win.UltraWinGrid.UltraCombo();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_labelTag = new System.Windows.Forms.Label();
            this.m_labelDeviceType = new System.Windows.Forms.Label();
            this.m_labelSerialNumber = new System.Windows.Forms.Label();
            this.m_errorInfoLabel = new System.Windows.Forms.Label();
            this._memoryCardContentControl = new MemoryCardContentControl();
            this.m_deviceGroupBox.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._deviceAssignmentCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._assignedDeviceDropDown)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_deviceGroupBox
            // 
            this.m_deviceGroupBox.Controls.Add(this.flowLayoutPanel1);
            this.m_deviceGroupBox.Controls.Add(this.tableLayoutPanel1);
            this.m_deviceGroupBox.Controls.Add(this.m_errorInfoLabel);
            this.m_deviceGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_deviceGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_deviceGroupBox.Margin = new System.Windows.Forms.Padding(2);
            this.m_deviceGroupBox.Name = "m_deviceGroupBox";
            this.m_deviceGroupBox.Padding = new System.Windows.Forms.Padding(2);
            this.m_deviceGroupBox.Size = new System.Drawing.Size(446, 180);
            this.m_deviceGroupBox.TabIndex = 0;
            this.m_deviceGroupBox.TabStop = false;
            this.m_deviceGroupBox.Text = "Device";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this._deviceAssignmentCheckEditor);
            this.flowLayoutPanel1.Controls.Add(this._assignedDeviceDropDown);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(4, 96);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(438, 32);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // _deviceAssignmentCheckEditor
            // 
            this._deviceAssignmentCheckEditor.AutoSize = true;
            this._deviceAssignmentCheckEditor.Checked = true;
            this._deviceAssignmentCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._deviceAssignmentCheckEditor.Location = new System.Drawing.Point(3, 3);
            this._deviceAssignmentCheckEditor.Name = "_deviceAssignmentCheckEditor";
            this._deviceAssignmentCheckEditor.Size = new System.Drawing.Size(175, 17);
            this._deviceAssignmentCheckEditor.TabIndex = 0;
            this._deviceAssignmentCheckEditor.Text = "Advanced device assignement";
            this._deviceAssignmentCheckEditor.CheckedChanged += new System.EventHandler(this.DeviceAssignmentCheckEditorOnCheckedChanged);
            // 
            // _assignedDeviceDropDown
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this._assignedDeviceDropDown.DisplayLayout.Appearance = appearance1;
            this._assignedDeviceDropDown.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this._assignedDeviceDropDown.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this._assignedDeviceDropDown.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this._assignedDeviceDropDown.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this._assignedDeviceDropDown.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this._assignedDeviceDropDown.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this._assignedDeviceDropDown.DisplayLayout.MaxColScrollRegions = 1;
            this._assignedDeviceDropDown.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this._assignedDeviceDropDown.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this._assignedDeviceDropDown.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this._assignedDeviceDropDown.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this._assignedDeviceDropDown.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this._assignedDeviceDropDown.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this._assignedDeviceDropDown.DisplayLayout.Override.CellAppearance = appearance8;
            this._assignedDeviceDropDown.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this._assignedDeviceDropDown.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this._assignedDeviceDropDown.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this._assignedDeviceDropDown.DisplayLayout.Override.HeaderAppearance = appearance10;
            this._assignedDeviceDropDown.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this._assignedDeviceDropDown.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this._assignedDeviceDropDown.DisplayLayout.Override.RowAppearance = appearance11;
            this._assignedDeviceDropDown.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this._assignedDeviceDropDown.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this._assignedDeviceDropDown.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._assignedDeviceDropDown.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._assignedDeviceDropDown.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this._assignedDeviceDropDown.Location = new System.Drawing.Point(184, 3);
            this._assignedDeviceDropDown.Name = "_assignedDeviceDropDown";
            this._assignedDeviceDropDown.Size = new System.Drawing.Size(200, 22);
            this._assignedDeviceDropDown.TabIndex = 1;
            this._assignedDeviceDropDown.Visible = false;
            this._assignedDeviceDropDown.TextChanged += new System.EventHandler(this.AssignedDeviceDropDownOnTextChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.m_labelTag, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_labelDeviceType, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_labelSerialNumber, 1, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 17);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(438, 74);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Tag:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(2, 24);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Device Type:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(2, 48);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Serial Number:";
            // 
            // m_labelTag
            // 
            this.m_labelTag.AutoSize = true;
            this.m_labelTag.Location = new System.Drawing.Point(82, 0);
            this.m_labelTag.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_labelTag.Name = "m_labelTag";
            this.m_labelTag.Size = new System.Drawing.Size(0, 13);
            this.m_labelTag.TabIndex = 1;
            // 
            // m_labelDeviceType
            // 
            this.m_labelDeviceType.AutoSize = true;
            this.m_labelDeviceType.Location = new System.Drawing.Point(82, 24);
            this.m_labelDeviceType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_labelDeviceType.Name = "m_labelDeviceType";
            this.m_labelDeviceType.Size = new System.Drawing.Size(0, 13);
            this.m_labelDeviceType.TabIndex = 3;
            // 
            // m_labelSerialNumber
            // 
            this.m_labelSerialNumber.AutoSize = true;
            this.m_labelSerialNumber.Location = new System.Drawing.Point(82, 48);
            this.m_labelSerialNumber.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_labelSerialNumber.Name = "m_labelSerialNumber";
            this.m_labelSerialNumber.Size = new System.Drawing.Size(0, 13);
            this.m_labelSerialNumber.TabIndex = 5;
            // 
            // m_errorInfoLabel
            // 
            this.m_errorInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_errorInfoLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.m_errorInfoLabel.Location = new System.Drawing.Point(5, 139);
            this.m_errorInfoLabel.Name = "m_errorInfoLabel";
            this.m_errorInfoLabel.Size = new System.Drawing.Size(435, 32);
            this.m_errorInfoLabel.TabIndex = 2;
            this.m_errorInfoLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // _memoryCardContentControl
            // 
            this._memoryCardContentControl.AutoScroll = true;
            this._memoryCardContentControl.AutoScrollMinSize = new System.Drawing.Size(300, 200);
            this._memoryCardContentControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._memoryCardContentControl.Location = new System.Drawing.Point(0, 180);
            this._memoryCardContentControl.Name = "_memoryCardContentControl";
            this._memoryCardContentControl.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this._memoryCardContentControl.Size = new System.Drawing.Size(446, 210);
            this._memoryCardContentControl.TabIndex = 1;
            this._memoryCardContentControl.SelectionChanged += new System.EventHandler<System.EventArgs>(this.OnMemoryCardSelectionChanged);
            // 
            // DeviceInfoPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(370, 360);
            this.Controls.Add(this._memoryCardContentControl);
            this.Controls.Add(this.m_deviceGroupBox);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "DeviceInfoPage";
            this.Size = new System.Drawing.Size(446, 390);
            this.m_deviceGroupBox.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._deviceAssignmentCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._assignedDeviceDropDown)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox m_deviceGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_labelTag;
        private System.Windows.Forms.Label m_labelDeviceType;
        private System.Windows.Forms.Label m_labelSerialNumber;
        private System.Windows.Forms.Label m_errorInfoLabel;
        private MemoryCardContentControl _memoryCardContentControl;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _deviceAssignmentCheckEditor;
        private Infragistics.Win.UltraWinGrid.UltraCombo _assignedDeviceDropDown;
    }
}
