namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticCertificationExportPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox certificationBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticCertificationJobControl automaticCertificationJobControl;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint5 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.certificationBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.automaticCertificationJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticCertificationJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.certificationBox)).BeginInit();
            this.certificationBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.certificationBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 550);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 314);
            this.ultraGridBagLayoutPanel1.TabIndex = 3;
            // 
            // certificationBox
            // 
            this.certificationBox.ContentPadding.Bottom = 10;
            this.certificationBox.ContentPadding.Left = 10;
            this.certificationBox.ContentPadding.Right = 10;
            this.certificationBox.ContentPadding.Top = 15;
            this.certificationBox.Controls.Add(this.automaticCertificationJobControl);
            gridBagConstraint5.Anchor = Infragistics.Win.Layout.AnchorType.Center;
            gridBagConstraint5.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint5.Insets.Bottom = 10;
            gridBagConstraint5.Insets.Left = 10;
            gridBagConstraint5.Insets.Right = 10;
            gridBagConstraint5.Insets.Top = 15;
            gridBagConstraint5.OriginX = 0;
            gridBagConstraint5.OriginY = 0;
            gridBagConstraint5.WeightX = 100F;
            gridBagConstraint5.WeightY = 300F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.certificationBox, gridBagConstraint5);
            this.certificationBox.Location = new System.Drawing.Point(10, 15);
            this.certificationBox.MaximumSize = new System.Drawing.Size(0, 300);
            this.certificationBox.Name = "certificationBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.certificationBox, new System.Drawing.Size(821, 900));
            this.certificationBox.Size = new System.Drawing.Size(821, 289);
            this.certificationBox.TabIndex = 0;
            this.certificationBox.Text = "Pdf Certification";
            // 
            // automaticCertificationJobControl
            // 
            this.automaticCertificationJobControl.AutoScroll = true;
            this.automaticCertificationJobControl.Location = new System.Drawing.Point(17, 35);
            this.automaticCertificationJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.automaticCertificationJobControl.Name = "automaticCertificationJobControl";
            this.automaticCertificationJobControl.ServiceSettings = null;
            this.automaticCertificationJobControl.Size = new System.Drawing.Size(578, 246);
            this.automaticCertificationJobControl.TabIndex = 0;
            this.automaticCertificationJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.automaticCertificationExportJobControl_OnSettingsChanged);
            // 
            // AutomaticCertificationExportPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticCertificationExportPage";
            this.Size = new System.Drawing.Size(841, 314);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.certificationBox)).EndInit();
            this.certificationBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
