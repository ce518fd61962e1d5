namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticDeleteDataPage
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
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.deleteDataGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.deleteJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticDeleteJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deleteDataGroupBox)).BeginInit();
            this.deleteDataGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.deleteDataGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 254);
            this.ultraGridBagLayoutPanel1.TabIndex = 3;
            // 
            // deleteDataGroupBox
            // 
            this.deleteDataGroupBox.ContentPadding.Bottom = 10;
            this.deleteDataGroupBox.ContentPadding.Left = 10;
            this.deleteDataGroupBox.ContentPadding.Right = 10;
            this.deleteDataGroupBox.ContentPadding.Top = 15;
            this.deleteDataGroupBox.Controls.Add(this.deleteJobControl);
            gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.NorthWest;
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 15;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.deleteDataGroupBox, gridBagConstraint1);
            this.deleteDataGroupBox.Location = new System.Drawing.Point(10, 15);
            this.deleteDataGroupBox.MaximumSize = new System.Drawing.Size(0, 200);
            this.deleteDataGroupBox.Name = "deleteDataGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.deleteDataGroupBox, new System.Drawing.Size(200, 110));
            this.deleteDataGroupBox.Size = new System.Drawing.Size(821, 200);
            this.deleteDataGroupBox.TabIndex = 0;
            this.deleteDataGroupBox.Text = "deleteDataGroupBox";
            // 
            // deleteJobControl
            // 
            this.deleteJobControl.AutoScroll = true;
            this.deleteJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deleteJobControl.Location = new System.Drawing.Point(13, 31);
            this.deleteJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.deleteJobControl.Name = "deleteJobControl";
            this.deleteJobControl.Size = new System.Drawing.Size(795, 156);
            this.deleteJobControl.TabIndex = 0;
            this.deleteJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.automaticDeleteJobControl1_OnSettingsChanged);
            // 
            // AutomaticDeleteDataPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticDeleteDataPage";
            this.Size = new System.Drawing.Size(841, 254);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.deleteDataGroupBox)).EndInit();
            this.deleteDataGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox deleteDataGroupBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticDeleteJobControl deleteJobControl;
    }
}
