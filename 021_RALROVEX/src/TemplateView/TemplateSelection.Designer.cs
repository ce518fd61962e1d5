namespace Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView
{
	partial class TemplateSelection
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Template");
			components = new System.ComponentModel.Container();
			_splitContainer = new System.Windows.Forms.SplitContainer();
			_templatesGroupBox = new System.Windows.Forms.GroupBox();
			_selectionGroupBox = new System.Windows.Forms.GroupBox();
			_templateView = new TemplateView();
			_tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			_addButton = new Infragistics.Win.Misc.UltraButton();
			_removeButton = new Infragistics.Win.Misc.UltraButton();
			_selectedTemplatesGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			_selectedTemplatesDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
			_tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			_upButton = new Infragistics.Win.Misc.UltraButton();
			_downButton = new Infragistics.Win.Misc.UltraButton();
			_splitContainer.Panel1.SuspendLayout();
			_splitContainer.Panel2.SuspendLayout();
			_splitContainer.SuspendLayout();
			_templatesGroupBox.SuspendLayout();
			_selectionGroupBox.SuspendLayout();
			_tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_selectedTemplatesGrid)).BeginInit();
			_tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			// 
			// _splitContainer
			// 
			_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			_splitContainer.Location = new System.Drawing.Point(0, 0);
			_splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			_splitContainer.Panel1.Controls.Add(_templatesGroupBox);
			// 
			// _splitContainer.Panel2
			// 
			_splitContainer.Panel2.Controls.Add(_tableLayoutPanel1);
			_splitContainer.Size = new System.Drawing.Size(600, 400);
			_splitContainer.SplitterDistance = 300;
			_splitContainer.TabIndex = 0;
			// 
			// _templatesGroupBox
			// 
			_templatesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_templatesGroupBox.Controls.Add(_templateView);
			_templatesGroupBox.Padding = new System.Windows.Forms.Padding(3, 40, 3, 3);
			_templatesGroupBox.Location = new System.Drawing.Point(3, 3);
			_templatesGroupBox.Name = "_templatesGroupBox";
			_templatesGroupBox.Size = new System.Drawing.Size(294, 394);
			_templatesGroupBox.TabIndex = 0;
			_templatesGroupBox.TabStop = false;
			_templatesGroupBox.Text = "Templates";
			// 
			// _selectionGroupBox
			// 
			_selectionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_selectionGroupBox.Controls.Add(_tableLayoutPanel2);
			_selectionGroupBox.Location = new System.Drawing.Point(41, 3);
			_selectionGroupBox.Name = "_selectionGroupBox";
			_tableLayoutPanel1.SetRowSpan(_selectionGroupBox, 4);
			_selectionGroupBox.Size = new System.Drawing.Size(352, 394);
			_selectionGroupBox.TabIndex = 2;
			_selectionGroupBox.TabStop = false;
			_selectionGroupBox.Text = "Selected Templates";
			// 
			// _templateView
			// 
			_templateView.Dock = System.Windows.Forms.DockStyle.Fill;
			_templateView.IsHelpButtonVisible = false;
			_templateView.Location = new System.Drawing.Point(3, 16);
			_templateView.Name = "_templateView";
			_templateView.Size = new System.Drawing.Size(188, 375);
			_templateView.TabIndex = 0;
			_templateView.SelectedTemplateNodeChanged += TemplateViewOnSelectedTemplateNodeChanged;
			_templateView.NodeDoubleClicked += TemplateViewOnNodeDoubleClicked;
			// 
			// _tableLayoutPanel1
			// 
			_tableLayoutPanel1.ColumnCount = 2;
			_tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			_tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPanel1.Controls.Add(_addButton, 0, 1);
			_tableLayoutPanel1.Controls.Add(_removeButton, 0, 2);
			_tableLayoutPanel1.Controls.Add(_selectionGroupBox, 1, 0);
			_tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			_tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel1.Name = "_tableLayoutPanel1";
			_tableLayoutPanel1.RowCount = 4;
			_tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			_tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
			_tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
			_tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			_tableLayoutPanel1.Size = new System.Drawing.Size(396, 400);
			_tableLayoutPanel1.TabIndex = 0;
			// 
			// _addButton
			// 
			appearance4.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_right_blue;
			appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance4.ImageVAlign = Infragistics.Win.VAlign.Middle;
			_addButton.Appearance = appearance4;
			_addButton.Location = new System.Drawing.Point(3, 167);
			_addButton.Name = "_addButton";
			_addButton.Size = new System.Drawing.Size(30, 30);
			_addButton.TabIndex = 0;
			_addButton.Click += AddButtonOnClick;
			// 
			// _removeButton
			// 
			appearance5.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_left_blue;
			appearance5.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance5.ImageVAlign = Infragistics.Win.VAlign.Middle;
			_removeButton.Appearance = appearance5;
			_removeButton.Location = new System.Drawing.Point(3, 203);
			_removeButton.Name = "_removeButton";
			_removeButton.Size = new System.Drawing.Size(30, 30);
			_removeButton.TabIndex = 1;
			_removeButton.Click += RemoveButtonOnClick;
			// 
			// _selectedTemplatesGrid
			// 
			_selectedTemplatesGrid.AllowDrop = true;
			_selectedTemplatesGrid.DataSource = _selectedTemplatesDataSource;
			_selectedTemplatesGrid.DisplayLayout.Bands[0].HeaderVisible = false;
			_selectedTemplatesGrid.DisplayLayout.Bands[0].ColHeadersVisible = false;
			_tableLayoutPanel2.SetColumnSpan(_selectedTemplatesGrid, 4);
			appearance6.BackColor = System.Drawing.SystemColors.Window;
			appearance6.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			_selectedTemplatesGrid.DisplayLayout.Appearance = appearance6;
			_selectedTemplatesGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			_selectedTemplatesGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			_selectedTemplatesGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance9.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance9.BorderColor = System.Drawing.SystemColors.Window;
			_selectedTemplatesGrid.DisplayLayout.GroupByBox.Appearance = appearance9;
			appearance10.ForeColor = System.Drawing.SystemColors.GrayText;
			_selectedTemplatesGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance10;
			_selectedTemplatesGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance11.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance11.BackColor2 = System.Drawing.SystemColors.Control;
			appearance11.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance11.ForeColor = System.Drawing.SystemColors.GrayText;
			_selectedTemplatesGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance11;
			_selectedTemplatesGrid.DisplayLayout.MaxColScrollRegions = 1;
			_selectedTemplatesGrid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance12.BackColor = System.Drawing.SystemColors.Window;
			appearance12.ForeColor = System.Drawing.SystemColors.ControlText;
			_selectedTemplatesGrid.DisplayLayout.Override.ActiveCellAppearance = appearance12;
			_selectedTemplatesGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			_selectedTemplatesGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
			_selectedTemplatesGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			_selectedTemplatesGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			_selectedTemplatesGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			_selectedTemplatesGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			_selectedTemplatesGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance13.BackColor = System.Drawing.SystemColors.Window;
			_selectedTemplatesGrid.DisplayLayout.Override.CardAreaAppearance = appearance13;
			appearance14.BorderColor = System.Drawing.Color.Silver;
			appearance14.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			_selectedTemplatesGrid.DisplayLayout.Override.CellAppearance = appearance14;
			_selectedTemplatesGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			_selectedTemplatesGrid.DisplayLayout.Override.CellPadding = 0;
			appearance17.BackColor = System.Drawing.SystemColors.Control;
			appearance17.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance17.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance17.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance17.BorderColor = System.Drawing.SystemColors.Window;
			_selectedTemplatesGrid.DisplayLayout.Override.GroupByRowAppearance = appearance17;
			appearance18.TextHAlignAsString = "Left";
			_selectedTemplatesGrid.DisplayLayout.Override.HeaderAppearance = appearance18;
			_selectedTemplatesGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			_selectedTemplatesGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance19.BackColor = System.Drawing.SystemColors.Window;
			appearance19.BorderColor = System.Drawing.Color.Silver;
			_selectedTemplatesGrid.DisplayLayout.Override.RowAppearance = appearance19;
			_selectedTemplatesGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			_selectedTemplatesGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
			_selectedTemplatesGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			_selectedTemplatesGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			_selectedTemplatesGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			appearance22.BackColor = System.Drawing.SystemColors.ControlLight;
			_selectedTemplatesGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance22;
			_selectedTemplatesGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			_selectedTemplatesGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			_selectedTemplatesGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			_selectedTemplatesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			_selectedTemplatesGrid.Location = new System.Drawing.Point(3, 39);
			_selectedTemplatesGrid.Name = "_selectedTemplatesGrid";
			_selectedTemplatesGrid.Size = new System.Drawing.Size(340, 333);
			_selectedTemplatesGrid.TabIndex = 2;
			_selectedTemplatesGrid.Text = "ultraGrid1";
			_selectedTemplatesGrid.AfterSelectChange += SelectedTemplatesGridOnAfterSelectChange;
			_selectedTemplatesGrid.DoubleClickRow += SelectedTemplatesGridOnDoubleClickRow;
			_selectedTemplatesGrid.DragDrop += OnDragDrop;
			_selectedTemplatesGrid.DragOver += OnDragOver;
			_selectedTemplatesGrid.SelectionDrag += SelectedTemplatesGridOnSelectionDrag;
			_selectedTemplatesGrid.DragOver += SelectedTemplatesGridOnDragOver;
			_selectedTemplatesGrid.DragDrop += SelectedTemplatesGridOnDragDrop;
			// 
			// _selectedTemplatesDataSource
			// 
			_selectedTemplatesDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1});
			// 
			// _tableLayoutPanel2
			// 
			_tableLayoutPanel2.ColumnCount = 4;
			_tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			_tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			_tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			_tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			_tableLayoutPanel2.Controls.Add(_selectedTemplatesGrid, 0, 1);
			_tableLayoutPanel2.Controls.Add(_upButton, 1, 0);
			_tableLayoutPanel2.Controls.Add(_downButton, 2, 0);
			_tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			_tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
			_tableLayoutPanel2.Name = "_tableLayoutPanel2";
			_tableLayoutPanel2.RowCount = 2;
			_tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
			_tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPanel2.Size = new System.Drawing.Size(346, 375);
			_tableLayoutPanel2.TabIndex = 0;
			// 
			// _upButton
			// 
			appearance23.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_up_blue;
			appearance23.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance23.ImageVAlign = Infragistics.Win.VAlign.Middle;
			_upButton.Appearance = appearance23;
			_upButton.Location = new System.Drawing.Point(138, 3);
			_upButton.Name = "_upButton";
			_upButton.Size = new System.Drawing.Size(30, 30);
			_upButton.TabIndex = 0;
			_upButton.Click += UpButtonOnClick;
			// 
			// _downButton
			// 
			appearance2.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.arrow_down_blue;
			appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance2.ImageVAlign = Infragistics.Win.VAlign.Middle;
			_downButton.Appearance = appearance2;
			_downButton.Location = new System.Drawing.Point(176, 3);
			_downButton.Name = "_downButton";
			_downButton.Size = new System.Drawing.Size(30, 30);
			_downButton.TabIndex = 1;
			_downButton.Click += DownButtonOnClick;
			// 
			// TemplateSelection
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			Controls.Add(_splitContainer);
			Name = "TemplateSelection";
			Size = new System.Drawing.Size(600, 400);
			_splitContainer.Panel1.ResumeLayout(false);
			_splitContainer.Panel2.ResumeLayout(false);
			_splitContainer.ResumeLayout(false);
			_templatesGroupBox.ResumeLayout(false);
			_selectionGroupBox.ResumeLayout(false);
			_tableLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_selectedTemplatesGrid)).EndInit();
			_tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.SplitContainer _splitContainer;
		private System.Windows.Forms.GroupBox _templatesGroupBox;
		private System.Windows.Forms.GroupBox _selectionGroupBox;
		private TemplateView _templateView;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
		private Infragistics.Win.Misc.UltraButton _addButton;
		private Infragistics.Win.Misc.UltraButton _removeButton;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel2;
		private Infragistics.Win.UltraWinGrid.UltraGrid _selectedTemplatesGrid;
		private Infragistics.Win.Misc.UltraButton _upButton;
		private Infragistics.Win.Misc.UltraButton _downButton;
		private Infragistics.Win.UltraWinDataSource.UltraDataSource _selectedTemplatesDataSource;
	}
}
