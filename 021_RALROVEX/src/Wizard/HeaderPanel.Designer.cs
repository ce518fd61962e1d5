namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
   public partial class HeaderPanel
   {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Label _title;
      private System.Windows.Forms.PictureBox _titleImage;
      private Infragistics.Win.UltraWinEditors.UltraPictureBox _logoPictureBox;
      private Infragistics.Win.Misc.UltraLabel _extendedText;
      private Infragistics.Win.UltraWinToolTip.UltraToolTipManager _toolTipManager;
      private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
      private System.Windows.Forms.TableLayoutPanel _middleTableLayoutPanel;
      private Infragistics.Win.Misc.UltraLabel _extendedHeader;
      private System.Windows.Forms.FlowLayoutPanel _leftFlowLayoutPanel;

      #region Component Designer generated code

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
         this._extendedText = new Infragistics.Win.Misc.UltraLabel();
         this._titleImage = new System.Windows.Forms.PictureBox();
         this._logoPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
         this._title = new System.Windows.Forms.Label();
         this._toolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
         this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         this._extendedHeader = new Infragistics.Win.Misc.UltraLabel();
         this._leftFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
         this._middleTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         ((System.ComponentModel.ISupportInitialize)(this._titleImage)).BeginInit();
         this._tableLayoutPanel.SuspendLayout();
         this._leftFlowLayoutPanel.SuspendLayout();
         this.SuspendLayout();
         // 
         // _extendedText
         // 
         appearance1.BackColor = System.Drawing.Color.Transparent;
         appearance1.BackColor2 = System.Drawing.Color.Transparent;
         appearance1.TextHAlignAsString = "Left";
         appearance1.TextTrimming = Infragistics.Win.TextTrimming.Word;
         appearance1.TextVAlignAsString = "Middle";
         this._extendedText.Appearance = appearance1;
         this._extendedText.AutoSize = true;
         this._extendedText.Dock = System.Windows.Forms.DockStyle.Fill;
         this._extendedText.Location = new System.Drawing.Point(94, 14);
         this._extendedText.Margin = new System.Windows.Forms.Padding(0);
         this._extendedText.Name = "_extendedText";
         this._extendedText.Size = new System.Drawing.Size(234, 30);
         this._extendedText.TabIndex = 5;
         this._extendedText.Text = "extendedText lineline21 gT\r\nextendedText line2 gT";
         this._extendedText.Visible = false;
         this._extendedText.DoubleClick += new System.EventHandler(this.HandlerHeaderPanelDoubleClick);
         // 
         // _titleImage
         // 
         this._titleImage.ErrorImage = null;
         this._titleImage.Location = new System.Drawing.Point(18, 6);
         this._titleImage.Margin = new System.Windows.Forms.Padding(18, 6, 3, 3);
         this._titleImage.Name = "_titleImage";
         this._titleImage.Size = new System.Drawing.Size(32, 32);
         this._titleImage.TabIndex = 0;
         this._titleImage.TabStop = false;
         this._titleImage.DoubleClick += new System.EventHandler(this.HandlerHeaderPanelDoubleClick);
         // 
         // _logoPictureBox
         // 
         this._logoPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this._logoPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
         this._logoPictureBox.Location = new System.Drawing.Point(331, 3);
         this._logoPictureBox.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
         this._logoPictureBox.Name = "_logoPictureBox";
         this._tableLayoutPanel.SetRowSpan(this._logoPictureBox, 2);
         this._logoPictureBox.Size = new System.Drawing.Size(164, 31);
         this._logoPictureBox.TabIndex = 4;
         this._logoPictureBox.DoubleClick += new System.EventHandler(this.HandlerHeaderPanelDoubleClick);
         // 
         // _title
         // 
         this._title.AutoSize = true;
         this._title.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._title.Location = new System.Drawing.Point(56, 13);
         this._title.Margin = new System.Windows.Forms.Padding(3, 13, 3, 0);
         this._title.Name = "_title";
         this._title.Size = new System.Drawing.Size(35, 17);
         this._title.TabIndex = 1;
         this._title.Text = "Title";
         this._title.DoubleClick += new System.EventHandler(this.HandlerHeaderPanelDoubleClick);
         // 
         // _toolTipManager
         // 
         this._toolTipManager.ContainingControl = this;
         // 
         // _tableLayoutPanel
         // 
         this._tableLayoutPanel.ColumnCount = 3;
         this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
         this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
         this._tableLayoutPanel.Controls.Add(this._extendedHeader, 1, 0);
         this._tableLayoutPanel.Controls.Add(this._extendedText, 1, 1);
         this._tableLayoutPanel.Controls.Add(this._leftFlowLayoutPanel, 0, 0);
         this._tableLayoutPanel.Controls.Add(this._logoPictureBox, 2, 0);
         this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
         this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
         this._tableLayoutPanel.Name = "_tableLayoutPanel";
         this._tableLayoutPanel.RowCount = 2;
         this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         this._tableLayoutPanel.Size = new System.Drawing.Size(508, 44);
         this._tableLayoutPanel.TabIndex = 6;
         // 
         // _extendedHeader
         // 
         appearance2.BackColor = System.Drawing.Color.Transparent;
         appearance2.BackColor2 = System.Drawing.Color.Transparent;
         appearance2.TextHAlignAsString = "Center";
         appearance2.TextVAlignAsString = "Middle";
         this._extendedHeader.Appearance = appearance2;
         this._extendedHeader.AutoSize = true;
         this._extendedHeader.Dock = System.Windows.Forms.DockStyle.Fill;
         this._extendedHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._extendedHeader.Location = new System.Drawing.Point(94, 0);
         this._extendedHeader.Margin = new System.Windows.Forms.Padding(0);
         this._extendedHeader.Name = "_extendedHeader";
         this._extendedHeader.Size = new System.Drawing.Size(234, 14);
         this._extendedHeader.TabIndex = 3;
         this._extendedHeader.Text = "extendedHeaderg";
         this._extendedHeader.Visible = false;
         this._extendedHeader.DoubleClick += new System.EventHandler(this.HandlerHeaderPanelDoubleClick);
         // 
         // _leftFlowLayoutPanel
         // 
         this._leftFlowLayoutPanel.AutoSize = true;
         this._leftFlowLayoutPanel.Controls.Add(this._titleImage);
         this._leftFlowLayoutPanel.Controls.Add(this._title);
         this._leftFlowLayoutPanel.Controls.Add(this._middleTableLayoutPanel);
         this._leftFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         this._leftFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
         this._leftFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
         this._leftFlowLayoutPanel.Name = "_leftFlowLayoutPanel";
         this._tableLayoutPanel.SetRowSpan(this._leftFlowLayoutPanel, 2);
         this._leftFlowLayoutPanel.Size = new System.Drawing.Size(94, 44);
         this._leftFlowLayoutPanel.TabIndex = 6;
         this._leftFlowLayoutPanel.WrapContents = false;
         // 
         // _middleTableLayoutPanel
         // 
         this._middleTableLayoutPanel.AutoSize = true;
         this._middleTableLayoutPanel.ColumnCount = 1;
         this._middleTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
         this._middleTableLayoutPanel.Location = new System.Drawing.Point(94, 0);
         this._middleTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
         this._middleTableLayoutPanel.Name = "_middleTableLayoutPanel";
         this._middleTableLayoutPanel.RowCount = 2;
         this._middleTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         this._middleTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
         this._middleTableLayoutPanel.Size = new System.Drawing.Size(0, 0);
         this._middleTableLayoutPanel.TabIndex = 5;
         // 
         // HeaderPanel
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.SystemColors.Window;
         this.Controls.Add(this._tableLayoutPanel);
         this.Margin = new System.Windows.Forms.Padding(0);
         this.Name = "HeaderPanel";
         this.Size = new System.Drawing.Size(508, 44);
         ((System.ComponentModel.ISupportInitialize)(this._titleImage)).EndInit();
         this._tableLayoutPanel.ResumeLayout(false);
         this._tableLayoutPanel.PerformLayout();
         this._leftFlowLayoutPanel.ResumeLayout(false);
         this._leftFlowLayoutPanel.PerformLayout();
         this.ResumeLayout(false);
      }

      #endregion
   }
}
