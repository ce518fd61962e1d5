using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win.Layout;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
	partial class AutomaticPdfJobDialog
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
		    Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
		    Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
		    Infragistics.Win.Layout.GridBagConstraint gridBagConstraint3 = new Infragistics.Win.Layout.GridBagConstraint();
		    Infragistics.Win.Layout.GridBagConstraint gridBagConstraint4 = new Infragistics.Win.Layout.GridBagConstraint();
		    Infragistics.Win.Layout.GridBagConstraint gridBagConstraint5 = new Infragistics.Win.Layout.GridBagConstraint();
		    Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticPdfJobDialog));
		    Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
		    Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
		    Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
		    this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
		    this.panel1 = new System.Windows.Forms.Panel();
		    this.spacerLabel = new Infragistics.Win.Misc.UltraLabel();
		    this.pdfJobGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
		    this.excelFilePathEditor = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
		    this.automaticPdfExportControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticPdfExportJobControl();
		    this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
		    this.helpButton = new Infragistics.Win.Misc.UltraButton();
		    this.okButton = new Infragistics.Win.Misc.UltraButton();
		    this.cancelButton = new Infragistics.Win.Misc.UltraButton();
		    this.backgroundPanel = new Infragistics.Win.Misc.UltraPanel();
		    ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
		    this.ultraGridBagLayoutPanel1.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.pdfJobGroupBox)).BeginInit();
		    this.pdfJobGroupBox.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.excelFilePathEditor)).BeginInit();
		    this.excelFilePathEditor.SuspendLayout();
		    this.ultraPanel1.ClientArea.SuspendLayout();
		    this.ultraPanel1.SuspendLayout();
		    this.backgroundPanel.ClientArea.SuspendLayout();
		    this.backgroundPanel.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // ultraGridBagLayoutPanel1
		    // 
		    this.ultraGridBagLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
		    this.ultraGridBagLayoutPanel1.Controls.Add(this.panel1);
		    this.ultraGridBagLayoutPanel1.Controls.Add(this.spacerLabel);
		    this.ultraGridBagLayoutPanel1.Controls.Add(this.pdfJobGroupBox);
		    this.ultraGridBagLayoutPanel1.Controls.Add(this.ultraPanel1);
		    this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
		    this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
		    this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(630, 351);
		    this.ultraGridBagLayoutPanel1.TabIndex = 0;
		    // 
		    // panel1
		    // 
		    this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
		    gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.Center;
		    gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Horizontal;
		    gridBagConstraint1.Insets.Top = 8;
		    gridBagConstraint1.OriginX = 0;
		    gridBagConstraint1.OriginY = 1;
		    this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.panel1, gridBagConstraint1);
		    this.panel1.Location = new System.Drawing.Point(0, 304);
		    this.panel1.Name = "panel1";
		    this.ultraGridBagLayoutPanel1.SetPreferredSize(this.panel1, new System.Drawing.Size(200, 1));
		    this.panel1.Size = new System.Drawing.Size(630, 1);
		    this.panel1.TabIndex = 5;
		    // 
		    // spacerLabel
		    // 
		    gridBagConstraint2.Anchor = Infragistics.Win.Layout.AnchorType.South;
		    gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Horizontal;
		    gridBagConstraint2.OriginX = 0;
		    gridBagConstraint2.OriginY = 2;
		    gridBagConstraint2.WeightX = 100F;
		    this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.spacerLabel, gridBagConstraint2);
		    this.spacerLabel.Location = new System.Drawing.Point(0, 305);
		    this.spacerLabel.Name = "spacerLabel";
		    this.ultraGridBagLayoutPanel1.SetPreferredSize(this.spacerLabel, new System.Drawing.Size(100, 4));
		    this.spacerLabel.Size = new System.Drawing.Size(630, 4);
		    this.spacerLabel.TabIndex = 3;
		    // 
		    // pdfJobGroupBox
		    // 
		    this.pdfJobGroupBox.Controls.Add(this.excelFilePathEditor);
		    gridBagConstraint3.Fill = Infragistics.Win.Layout.FillType.Both;
		    gridBagConstraint3.Insets.Bottom = 5;
		    gridBagConstraint3.Insets.Left = 10;
		    gridBagConstraint3.Insets.Right = 10;
		    gridBagConstraint3.Insets.Top = 10;
		    gridBagConstraint3.OriginX = 0;
		    gridBagConstraint3.OriginY = 0;
		    gridBagConstraint3.SpanX = 4;
		    gridBagConstraint3.WeightX = 100F;
		    gridBagConstraint3.WeightY = 100F;
		    this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.pdfJobGroupBox, gridBagConstraint3);
		    this.pdfJobGroupBox.Location = new System.Drawing.Point(10, 10);
		    this.pdfJobGroupBox.Name = "pdfJobGroupBox";
		    this.ultraGridBagLayoutPanel1.SetPreferredSize(this.pdfJobGroupBox, new System.Drawing.Size(200, 110));
		    this.pdfJobGroupBox.Size = new System.Drawing.Size(610, 281);
		    this.pdfJobGroupBox.TabIndex = 0;
		    this.pdfJobGroupBox.Text = "Pdf export job settings";
		    // 
		    // excelFilePathEditor
		    // 
		    this.excelFilePathEditor.Controls.Add(this.automaticPdfExportControl);
		    this.excelFilePathEditor.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.excelFilePathEditor.Location = new System.Drawing.Point(3, 16);
		    this.excelFilePathEditor.Name = "excelFilePathEditor";
		    this.excelFilePathEditor.Size = new System.Drawing.Size(604, 262);
		    this.excelFilePathEditor.TabIndex = 0;
		    // 
		    // automaticPdfExportControl
		    // 
		    this.automaticPdfExportControl.AutoScroll = true;
		    this.automaticPdfExportControl.BackColor = System.Drawing.Color.White;
		    this.automaticPdfExportControl.Dock = System.Windows.Forms.DockStyle.Fill;
		    gridBagConstraint4.Fill = Infragistics.Win.Layout.FillType.Both;
		    gridBagConstraint4.OriginX = 0;
		    gridBagConstraint4.OriginY = 0;
		    this.excelFilePathEditor.SetGridBagConstraint(this.automaticPdfExportControl, gridBagConstraint4);
		    this.automaticPdfExportControl.IsFileHandlingVisible = true;
		    this.automaticPdfExportControl.IsReloadAllowed = true;
		    this.automaticPdfExportControl.Location = new System.Drawing.Point(0, 0);
		    this.automaticPdfExportControl.Margin = new System.Windows.Forms.Padding(4);
		    this.automaticPdfExportControl.Name = "automaticPdfExportControl";
		    this.excelFilePathEditor.SetPreferredSize(this.automaticPdfExportControl, new System.Drawing.Size(577, 203));
		    this.automaticPdfExportControl.ServiceSettings = null;
		    this.automaticPdfExportControl.Size = new System.Drawing.Size(604, 262);
		    this.automaticPdfExportControl.TabIndex = 0;
		    // 
		    // ultraPanel1
		    // 
		    // 
		    // ultraPanel1.ClientArea
		    // 
		    this.ultraPanel1.ClientArea.Controls.Add(this.helpButton);
		    this.ultraPanel1.ClientArea.Controls.Add(this.okButton);
		    this.ultraPanel1.ClientArea.Controls.Add(this.cancelButton);
		    gridBagConstraint5.Fill = Infragistics.Win.Layout.FillType.Both;
		    gridBagConstraint5.Insets.Bottom = 8;
		    gridBagConstraint5.Insets.Left = 10;
		    gridBagConstraint5.Insets.Right = 10;
		    gridBagConstraint5.Insets.Top = 8;
		    gridBagConstraint5.OriginX = 0;
		    gridBagConstraint5.OriginY = 3;
		    this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.ultraPanel1, gridBagConstraint5);
		    this.ultraPanel1.Location = new System.Drawing.Point(10, 317);
		    this.ultraPanel1.Name = "ultraPanel1";
		    this.ultraGridBagLayoutPanel1.SetPreferredSize(this.ultraPanel1, new System.Drawing.Size(200, 26));
		    this.ultraPanel1.Size = new System.Drawing.Size(610, 26);
		    this.ultraPanel1.TabIndex = 4;
		    // 
		    // helpButton
		    // 
		    appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
		    this.helpButton.Appearance = appearance1;
		    this.helpButton.Dock = System.Windows.Forms.DockStyle.Left;
		    this.helpButton.Location = new System.Drawing.Point(0, 0);
		    this.helpButton.Name = "helpButton";
		    this.helpButton.Size = new System.Drawing.Size(75, 26);
		    this.helpButton.TabIndex = 2;
		    this.helpButton.Text = "Help";
		    this.helpButton.Click += new System.EventHandler(this.ultraButton1_Click);
		    // 
		    // okButton
		    // 
		    appearance4.Image = ((object)(resources.GetObject("appearance4.Image")));
		    this.okButton.Appearance = appearance4;
		    this.okButton.AutoSize = true;
		    this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		    this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
		    this.okButton.Location = new System.Drawing.Point(455, 0);
		    this.okButton.MinimumSize = new System.Drawing.Size(70, 0);
		    this.okButton.Name = "okButton";
		    this.okButton.Size = new System.Drawing.Size(70, 26);
		    this.okButton.TabIndex = 1;
		    this.okButton.Text = "Ok";
		    this.okButton.Click += new System.EventHandler(this.okButton_Click);
		    // 
		    // cancelButton
		    // 
		    appearance3.Image = ((object)(resources.GetObject("appearance3.Image")));
		    this.cancelButton.Appearance = appearance3;
		    this.cancelButton.AutoSize = true;
		    this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		    this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
		    this.cancelButton.Location = new System.Drawing.Point(525, 0);
		    this.cancelButton.MinimumSize = new System.Drawing.Size(85, 0);
		    this.cancelButton.Name = "cancelButton";
		    this.cancelButton.Size = new System.Drawing.Size(85, 26);
		    this.cancelButton.TabIndex = 0;
		    this.cancelButton.Text = "Cancel";
		    // 
		    // backgroundPanel
		    // 
		    appearance2.BackColor = System.Drawing.Color.White;
		    appearance2.BackColor2 = System.Drawing.SystemColors.ControlLight;
		    appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.HorizontalWithMirroring;
		    this.backgroundPanel.Appearance = appearance2;
		    // 
		    // backgroundPanel.ClientArea
		    // 
		    this.backgroundPanel.ClientArea.Controls.Add(this.ultraGridBagLayoutPanel1);
		    this.backgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.backgroundPanel.Location = new System.Drawing.Point(0, 0);
		    this.backgroundPanel.Name = "backgroundPanel";
		    this.backgroundPanel.Size = new System.Drawing.Size(630, 351);
		    this.backgroundPanel.TabIndex = 1;
		    // 
		    // AutomaticPdfJobDialog
		    // 
		    this.AcceptButton = this.okButton;
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.BackColor = System.Drawing.Color.White;
		    this.CancelButton = this.cancelButton;
		    this.ClientSize = new System.Drawing.Size(630, 351);
		    this.Controls.Add(this.backgroundPanel);
		    this.MinimumSize = new System.Drawing.Size(400, 250);
		    this.Name = "AutomaticPdfJobDialog";
		    this.Text = "Configure Automatic Pdf Export Job ";
		    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutomaticPdfExportJobDialog_FormClosing);
		    ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
		    this.ultraGridBagLayoutPanel1.ResumeLayout(false);
		    ((System.ComponentModel.ISupportInitialize)(this.pdfJobGroupBox)).EndInit();
		    this.pdfJobGroupBox.ResumeLayout(false);
		    ((System.ComponentModel.ISupportInitialize)(this.excelFilePathEditor)).EndInit();
		    this.excelFilePathEditor.ResumeLayout(false);
		    this.ultraPanel1.ClientArea.ResumeLayout(false);
		    this.ultraPanel1.ClientArea.PerformLayout();
		    this.ultraPanel1.ResumeLayout(false);
		    this.backgroundPanel.ClientArea.ResumeLayout(false);
		    this.backgroundPanel.ResumeLayout(false);
		    this.ResumeLayout(false);

		}

		#endregion

		private UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
	    private global::Infragistics.Win.Misc.UltraLabel spacerLabel;
		private global::Infragistics.Win.Misc.UltraButton cancelButton;
		private global::Infragistics.Win.Misc.UltraButton okButton;
		private global::Infragistics.Win.Misc.UltraGroupBox pdfJobGroupBox;
		private global::Infragistics.Win.Misc.UltraGridBagLayoutPanel excelFilePathEditor;
        private global::Infragistics.Win.Misc.UltraPanel ultraPanel1;
	    private Panel panel1;
		private UltraButton helpButton;
	    private UltraPanel backgroundPanel;
	    private AutomaticPdfExportJobControl automaticPdfExportControl;
	}
}
