namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticPdfExportPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.xlsCsvGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.pdfExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticPdfExportJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xlsCsvGroupBox)).BeginInit();
            this.xlsCsvGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.xlsCsvGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 331);
            this.ultraGridBagLayoutPanel1.TabIndex = 3;
            // 
            // xlsCsvGroupBox
            // 
            this.xlsCsvGroupBox.ContentPadding.Bottom = 10;
            this.xlsCsvGroupBox.ContentPadding.Left = 10;
            this.xlsCsvGroupBox.ContentPadding.Right = 10;
            this.xlsCsvGroupBox.ContentPadding.Top = 15;
            this.xlsCsvGroupBox.Controls.Add(this.pdfExportJobControl);
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 15;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.xlsCsvGroupBox, gridBagConstraint1);
            this.xlsCsvGroupBox.Location = new System.Drawing.Point(10, 15);
            this.xlsCsvGroupBox.MaximumSize = new System.Drawing.Size(0, 300);
            this.xlsCsvGroupBox.Name = "xlsCsvGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.xlsCsvGroupBox, new System.Drawing.Size(200, 110));
            this.xlsCsvGroupBox.Size = new System.Drawing.Size(821, 300);
            this.xlsCsvGroupBox.TabIndex = 0;
            this.xlsCsvGroupBox.Text = "ultraGroupBox1";
            // 
            // pdfExportJobControl
            // 
            this.pdfExportJobControl.AutoScroll = true;
            this.pdfExportJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pdfExportJobControl.IsFileHandlingVisible = true;
            this.pdfExportJobControl.IsReloadAllowed = true;
            this.pdfExportJobControl.Location = new System.Drawing.Point(13, 31);
            this.pdfExportJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.pdfExportJobControl.Name = "pdfExportJobControl";
            this.pdfExportJobControl.Size = new System.Drawing.Size(795, 256);
            this.pdfExportJobControl.TabIndex = 0;
            this.pdfExportJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.automaticPdfExportJobControl_OnSettingsChanged);
            // 
            // AutomaticPdfExportPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticPdfExportPage";
            this.Size = new System.Drawing.Size(841, 331);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xlsCsvGroupBox)).EndInit();
            this.xlsCsvGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox xlsCsvGroupBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticPdfExportJobControl pdfExportJobControl;
    }
}
