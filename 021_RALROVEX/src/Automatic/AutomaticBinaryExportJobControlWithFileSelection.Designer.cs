namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    partial class AutomaticBinaryExportJobControlWithFileSelection
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.exportJobGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.binaryExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticBinaryExportJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.exportJobGroupBox)).BeginInit();
            this.exportJobGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.ultraGridBagLayoutPanel1.Controls.Add(this.exportJobGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Padding = new System.Windows.Forms.Padding(5);
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(602, 203);
            this.ultraGridBagLayoutPanel1.TabIndex = 0;
            // 
            // exportJobGroupBox
            // 
            appearance1.BackColor = System.Drawing.Color.White;
            this.exportJobGroupBox.Appearance = appearance1;
            this.exportJobGroupBox.Controls.Add(this.binaryExportJobControl);
            this.exportJobGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exportJobGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 10;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.SpanX = 4;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.exportJobGroupBox, gridBagConstraint1);
            this.exportJobGroupBox.Location = new System.Drawing.Point(5, 5);
            this.exportJobGroupBox.Name = "exportJobGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.exportJobGroupBox, new System.Drawing.Size(576, 100));
            this.exportJobGroupBox.Size = new System.Drawing.Size(592, 193);
            this.exportJobGroupBox.TabIndex = 0;
            this.exportJobGroupBox.Text = "Binary Export Job Settings";
            // 
            // binaryExportJobControl
            // 
            this.binaryExportJobControl.BackColor = System.Drawing.Color.White;
            this.binaryExportJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.binaryExportJobControl.IsFilePathVisible = true;
            this.binaryExportJobControl.Location = new System.Drawing.Point(3, 16);
            this.binaryExportJobControl.Margin = new System.Windows.Forms.Padding(5);
            this.binaryExportJobControl.Name = "binaryExportJobControl";
            this.binaryExportJobControl.Size = new System.Drawing.Size(586, 174);
            this.binaryExportJobControl.TabIndex = 0;
            // 
            // AutomaticBinaryExportJobControlWithFileSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticBinaryExportJobControlWithFileSelection";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this.Size = new System.Drawing.Size(602, 215);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.exportJobGroupBox)).EndInit();
            this.exportJobGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox exportJobGroupBox;
        private AutomaticBinaryExportJobControl binaryExportJobControl;
    }
}
