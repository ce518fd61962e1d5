namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    partial class AutomaticBinaryPage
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
        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint3 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.binaryGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGridBagLayoutPanel2 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.automaticBinaryExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticBinaryExportJobControl();
            this.deleteGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.automaticDeleteJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticDeleteJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.binaryGroupBox)).BeginInit();
            this.binaryGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).BeginInit();
            this.ultraGridBagLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deleteGroupBox)).BeginInit();
            this.deleteGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.binaryGroupBox);
            this.ultraGridBagLayoutPanel1.Controls.Add(this.deleteGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(675, 490);
            this.ultraGridBagLayoutPanel1.TabIndex = 0;
            // 
            // binaryGroupBox
            // 
            this.binaryGroupBox.Controls.Add(this.ultraGridBagLayoutPanel2);
            gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.TopLeft;
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Left = 12;
            gridBagConstraint1.Insets.Right = 12;
            gridBagConstraint1.Insets.Top = 13;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.binaryGroupBox, gridBagConstraint1);
            this.binaryGroupBox.Location = new System.Drawing.Point(12, 13);
            this.binaryGroupBox.MaximumSize = new System.Drawing.Size(0, 200);
            this.binaryGroupBox.MinimumSize = new System.Drawing.Size(650, 200);
            this.binaryGroupBox.Name = "binaryGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.binaryGroupBox, new System.Drawing.Size(651, 180));
            this.binaryGroupBox.Size = new System.Drawing.Size(651, 200);
            this.binaryGroupBox.TabIndex = 0;
            this.binaryGroupBox.Text = "Binary Export";
            // 
            // ultraGridBagLayoutPanel2
            // 
            this.ultraGridBagLayoutPanel2.Controls.Add(this.automaticBinaryExportJobControl);
            this.ultraGridBagLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.ultraGridBagLayoutPanel2.Name = "ultraGridBagLayoutPanel2";
            this.ultraGridBagLayoutPanel2.Size = new System.Drawing.Size(645, 181);
            this.ultraGridBagLayoutPanel2.TabIndex = 0;
            // 
            // automaticBinaryExportJobControl
            // 
            this.automaticBinaryExportJobControl.AutoScroll = true;
            this.automaticBinaryExportJobControl.AutoScrollMinSize = new System.Drawing.Size(350, 150);
            gridBagConstraint2.Anchor = Infragistics.Win.Layout.AnchorType.TopLeft;
            gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint2.Insets.Bottom = 5;
            gridBagConstraint2.Insets.Left = 5;
            gridBagConstraint2.Insets.Right = 5;
            gridBagConstraint2.Insets.Top = 5;
            gridBagConstraint2.OriginX = 0;
            gridBagConstraint2.OriginY = 0;
            gridBagConstraint2.WeightX = 100F;
            gridBagConstraint2.WeightY = 100F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.automaticBinaryExportJobControl, gridBagConstraint2);
            this.automaticBinaryExportJobControl.IsFilePathVisible = true;
            this.automaticBinaryExportJobControl.Location = new System.Drawing.Point(5, 5);
            this.automaticBinaryExportJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.automaticBinaryExportJobControl.MinimumSize = new System.Drawing.Size(630, 150);
            this.automaticBinaryExportJobControl.Name = "automaticBinaryExportJobControl";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.automaticBinaryExportJobControl, new System.Drawing.Size(450, 170));
            this.automaticBinaryExportJobControl.Size = new System.Drawing.Size(635, 171);
            this.automaticBinaryExportJobControl.TabIndex = 0;
            // 
            // deleteGroupBox
            // 
            this.deleteGroupBox.Controls.Add(this.automaticDeleteJobControl);
            gridBagConstraint3.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint3.Insets.Bottom = 400;
            gridBagConstraint3.Insets.Left = 12;
            gridBagConstraint3.Insets.Right = 12;
            gridBagConstraint3.Insets.Top = 13;
            gridBagConstraint3.OriginX = 0;
            gridBagConstraint3.OriginY = 2;
            gridBagConstraint3.WeightY = 1F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.deleteGroupBox, gridBagConstraint3);
            this.deleteGroupBox.Location = new System.Drawing.Point(12, 226);
            this.deleteGroupBox.MaximumSize = new System.Drawing.Size(0, 180);
            this.deleteGroupBox.MinimumSize = new System.Drawing.Size(650, 180);
            this.deleteGroupBox.Name = "deleteGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.deleteGroupBox, new System.Drawing.Size(651, 180));
            this.deleteGroupBox.Size = new System.Drawing.Size(651, 180);
            this.deleteGroupBox.TabIndex = 1;
            this.deleteGroupBox.Text = "Delete Values Job";
            // 
            // automaticDeleteJobControl
            // 
            this.automaticDeleteJobControl.AutoScroll = true;
            this.automaticDeleteJobControl.AutoScrollMinSize = new System.Drawing.Size(350, 150);
            this.automaticDeleteJobControl.Location = new System.Drawing.Point(8, 19);
            this.automaticDeleteJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.automaticDeleteJobControl.Name = "automaticDeleteJobControl";
            this.automaticDeleteJobControl.Size = new System.Drawing.Size(635, 157);
            this.automaticDeleteJobControl.TabIndex = 0;
            // 
            // AutomaticBinaryPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(670, 480);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticBinaryPage";
            this.Size = new System.Drawing.Size(675, 490);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.binaryGroupBox)).EndInit();
            this.binaryGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).EndInit();
            this.ultraGridBagLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.deleteGroupBox)).EndInit();
            this.deleteGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox binaryGroupBox;
        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel2;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticBinaryExportJobControl automaticBinaryExportJobControl;
        private Infragistics.Win.Misc.UltraGroupBox deleteGroupBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticDeleteJobControl automaticDeleteJobControl;
    }
}
