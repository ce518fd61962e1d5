namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticReadOutPage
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

        private void InitializeComponent()
        {
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.readOutBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.automaticReadJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticReadJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.readOutBox)).BeginInit();
            this.readOutBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.readOutBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 250);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 250);
            this.ultraGridBagLayoutPanel1.TabIndex = 3;
            // 
            // readOutBox
            // 
            this.readOutBox.ContentPadding.Bottom = 10;
            this.readOutBox.ContentPadding.Left = 10;
            this.readOutBox.ContentPadding.Right = 10;
            this.readOutBox.ContentPadding.Top = 15;
            this.readOutBox.Controls.Add(this.automaticReadJobControl);
            gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.TopLeft;
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 15;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.readOutBox, gridBagConstraint1);
            this.readOutBox.Location = new System.Drawing.Point(10, 15);
            this.readOutBox.MaximumSize = new System.Drawing.Size(0, 180);
            this.readOutBox.Name = "readOutBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.readOutBox, new System.Drawing.Size(200, 110));
            this.readOutBox.Size = new System.Drawing.Size(821, 180);
            this.readOutBox.TabIndex = 0;
            this.readOutBox.Text = "Read out ";
            // 
            // automaticReadJobControl
            // 
            this.automaticReadJobControl.AutoScroll = true;
            this.automaticReadJobControl.Location = new System.Drawing.Point(7, 20);
            this.automaticReadJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.automaticReadJobControl.Name = "automaticReadJobControl";
            this.automaticReadJobControl.Size = new System.Drawing.Size(578, 121);
            this.automaticReadJobControl.TabIndex = 0;
            this.automaticReadJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.automaticReadJobControl_OnSettingsChanged);
            // 
            // AutomaticReadOutPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticReadOutPage";
            this.Size = new System.Drawing.Size(841, 254);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.readOutBox)).EndInit();
            this.readOutBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox readOutBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticReadJobControl automaticReadJobControl;
    }
}
