namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticWebExportPage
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
            this.webExportGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.automaticWebExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticWebExportJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webExportGroupBox)).BeginInit();
            this.webExportGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.webExportGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(865, 355);
            this.ultraGridBagLayoutPanel1.TabIndex = 3;
            // 
            // webExportGroupBox
            // 
            this.webExportGroupBox.ContentPadding.Bottom = 10;
            this.webExportGroupBox.ContentPadding.Left = 10;
            this.webExportGroupBox.ContentPadding.Right = 10;
            this.webExportGroupBox.ContentPadding.Top = 15;
            this.webExportGroupBox.Controls.Add(this.automaticWebExportJobControl);
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 15;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.webExportGroupBox, gridBagConstraint1);
            this.webExportGroupBox.Location = new System.Drawing.Point(10, 15);
            this.webExportGroupBox.MaximumSize = new System.Drawing.Size(0, 340);
            this.webExportGroupBox.Name = "webExportGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.webExportGroupBox, new System.Drawing.Size(200, 140));
            this.webExportGroupBox.Size = new System.Drawing.Size(845, 330);
            this.webExportGroupBox.TabIndex = 0;
            this.webExportGroupBox.Text = "ultraGroupBox1";
            // 
            // automaticWebExportJobControl
            // 
            this.automaticWebExportJobControl.AutoScroll = true;
            this.automaticWebExportJobControl.IsReloadAllowed = true;
            this.automaticWebExportJobControl.Location = new System.Drawing.Point(13, 31);
            this.automaticWebExportJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.automaticWebExportJobControl.Name = "automaticWebExportJobControl";
            this.automaticWebExportJobControl.ServiceSettings = null;
            this.automaticWebExportJobControl.Size = new System.Drawing.Size(795, 289);
            this.automaticWebExportJobControl.TabIndex = 0;
            this.automaticWebExportJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.automaticWebExportJobControl_OnSettingsChanged);
            // 
            // AutomaticWebExportPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(865, 355);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticWebExportPage";
            this.Size = new System.Drawing.Size(865, 355);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.webExportGroupBox)).EndInit();
            this.webExportGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox webExportGroupBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticWebExportJobControl automaticWebExportJobControl;
    }
}
