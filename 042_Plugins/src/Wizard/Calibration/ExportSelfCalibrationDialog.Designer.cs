namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.Calibration
{
    using System.ComponentModel;

    using Jalvirio.Fdm.Plugin.Visualization.Properties;

    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;

    partial class ExportSelfCalibrationDialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(COLUMNID_SELECT);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(COLUMNID_TIMESTAMP);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(COLUMNID_TEXT);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(COLUMNID_SERIALNUMBER);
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
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(COLUMNID_SELECT);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(COLUMNID_TIMESTAMP);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(COLUMNID_TEXT);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(COLUMNID_SERIALNUMBER);
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            this._certificateGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this._eventsDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this._saveButton = new Infragistics.Win.Misc.UltraButton();
            this._cancelButton = new Infragistics.Win.Misc.UltraButton();
            this._selectAllButton = new Infragistics.Win.Misc.UltraButton();
            this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._unselectAllButton = new Infragistics.Win.Misc.UltraButton();
            this._flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._certificateGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._eventsDataSource)).BeginInit();
            this._flowLayoutPanel1.SuspendLayout();
            this._flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _certificateGrid
            // 
            this._certificateGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._certificateGrid.DataMember = "Band 0";
            this._certificateGrid.DataSource = this._eventsDataSource;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this._certificateGrid.DisplayLayout.Appearance = appearance1;
            this._certificateGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 101;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 137;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 149;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Width = 171;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4});
            this._certificateGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._certificateGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this._certificateGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this._certificateGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this._certificateGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this._certificateGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this._certificateGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this._certificateGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._certificateGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this._certificateGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this._certificateGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this._certificateGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this._certificateGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this._certificateGrid.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            appearance8.TextVAlignAsString = "Middle";
            this._certificateGrid.DisplayLayout.Override.CellAppearance = appearance8;
            this._certificateGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this._certificateGrid.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this._certificateGrid.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this._certificateGrid.DisplayLayout.Override.HeaderAppearance = appearance10;
            this._certificateGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this._certificateGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this._certificateGrid.DisplayLayout.Override.RowAppearance = appearance11;
            this._certificateGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this._certificateGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this._certificateGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._certificateGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._certificateGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._certificateGrid.Location = new System.Drawing.Point(12, 12);
            this._certificateGrid.Name = "_certificateGrid";
            this._certificateGrid.Size = new System.Drawing.Size(560, 306);
            this._certificateGrid.TabIndex = 0;
            this._certificateGrid.Text = "ultraGrid1";
            this._certificateGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChange;
            this._certificateGrid.InitializeLayout += this.CertificateGridOnInitializeLayout;
            this._certificateGrid.CellChange += this.CertificateGridOnCellChange;
            // 
            // _eventsDataSource
            // 
            this._eventsDataSource.AllowAdd = false;
            this._eventsDataSource.AllowDelete = false;
            ultraDataColumn1.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn1.DataType = typeof(bool);
            ultraDataColumn1.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn2.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn2.DataType = typeof(System.DateTime);
            ultraDataColumn2.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn3.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn3.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn4.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn4.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this._eventsDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4});
            this._eventsDataSource.CellDataRequested += this.EventsDataSourceOnCellDataRequested;
            this._eventsDataSource.CellDataUpdated += this.EventsDataSourceOnCellDataUpdated;
            this._eventsDataSource.InitializeRowsCollection += this.EventsDataSourceOnInitializeRowsCollection;
            // 
            // _saveButton
            // 
            this._saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance13.Image = global::Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.save;
            this._saveButton.Appearance = appearance13;
            this._saveButton.AutoSize = true;
            this._saveButton.Location = new System.Drawing.Point(62, 3);
            this._saveButton.MinimumSize = new System.Drawing.Size(100, 25);
            this._saveButton.Name = "_saveButton";
            this._saveButton.Size = new System.Drawing.Size(100, 26);
            this._saveButton.TabIndex = 1;
            this._saveButton.Text = "Save";
            this._saveButton.Click += new System.EventHandler(this.SaveButtonOnClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance14.Image = global::Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.cancel;
            this._cancelButton.Appearance = appearance14;
            this._cancelButton.AutoSize = true;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(168, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(100, 25);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(100, 26);
            this._cancelButton.TabIndex = 0;
            this._cancelButton.Text = "Cancel";
            // 
            // _selectAllButton
            // 
            this._selectAllButton.AutoSize = true;
            this._selectAllButton.Location = new System.Drawing.Point(3, 3);
            this._selectAllButton.MinimumSize = new System.Drawing.Size(100, 25);
            this._selectAllButton.Name = "_selectAllButton";
            this._selectAllButton.Size = new System.Drawing.Size(100, 25);
            this._selectAllButton.TabIndex = 0;
            this._selectAllButton.Text = "Select All";
            this._selectAllButton.Click += new System.EventHandler(this.SelectAllButtonOnClick);
            // 
            // _flowLayoutPanel1
            // 
            this._flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanel1.Controls.Add(this._selectAllButton);
            this._flowLayoutPanel1.Controls.Add(this._unselectAllButton);
            this._flowLayoutPanel1.Location = new System.Drawing.Point(12, 324);
            this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
            this._flowLayoutPanel1.Size = new System.Drawing.Size(283, 32);
            this._flowLayoutPanel1.TabIndex = 1;
            // 
            // _unselectAllButton
            // 
            this._unselectAllButton.AutoSize = true;
            this._unselectAllButton.Location = new System.Drawing.Point(109, 3);
            this._unselectAllButton.MinimumSize = new System.Drawing.Size(100, 25);
            this._unselectAllButton.Name = "_unselectAllButton";
            this._unselectAllButton.Size = new System.Drawing.Size(100, 25);
            this._unselectAllButton.TabIndex = 1;
            this._unselectAllButton.Text = "Unselect All";
            this._unselectAllButton.Click += new System.EventHandler(this.UnselectAllButtonOnClick);
            // 
            // _flowLayoutPanel2
            // 
            this._flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanel2.Controls.Add(this._cancelButton);
            this._flowLayoutPanel2.Controls.Add(this._saveButton);
            this._flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel2.Location = new System.Drawing.Point(301, 324);
            this._flowLayoutPanel2.Name = "_flowLayoutPanel2";
            this._flowLayoutPanel2.Size = new System.Drawing.Size(271, 31);
            this._flowLayoutPanel2.TabIndex = 2;
            // 
            // ExportSelfCalibrationDialog
            // 
            this.AcceptButton = this._saveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this._flowLayoutPanel2);
            this.Controls.Add(this._flowLayoutPanel1);
            this.Controls.Add(this._certificateGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "ExportSelfCalibrationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Save calibration certificates";
            this.Load += this.ExportSelfCalibrationDialogOnLoad;
            ((System.ComponentModel.ISupportInitialize)(this._certificateGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._eventsDataSource)).EndInit();
            this._flowLayoutPanel1.ResumeLayout(false);
            this._flowLayoutPanel1.PerformLayout();
            this._flowLayoutPanel2.ResumeLayout(false);
            this._flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private UltraGrid _certificateGrid;
        private UltraButton _saveButton;
        private UltraButton _cancelButton;
        private UltraDataSource _eventsDataSource;
        private UltraButton _selectAllButton;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel1;
        private UltraButton _unselectAllButton;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel2;
    }

}
