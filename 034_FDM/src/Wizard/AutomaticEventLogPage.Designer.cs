namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticEventLogPage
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint3 = new Infragistics.Win.Layout.GridBagConstraint();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.eventLogGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGridBagLayoutPanel2 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.eventLogLabel = new Infragistics.Win.Misc.UltraLabel();
            this.eventLogTextBox = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eventLogGroupBox)).BeginInit();
            this.eventLogGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).BeginInit();
            this.ultraGridBagLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.eventLogGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 254);
            this.ultraGridBagLayoutPanel1.TabIndex = 0;
            // 
            // eventLogGroupBox
            // 
            this.eventLogGroupBox.Controls.Add(this.ultraGridBagLayoutPanel2);
            gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.TopLeft;
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.eventLogGroupBox, gridBagConstraint1);
            this.eventLogGroupBox.Location = new System.Drawing.Point(0, 0);
            this.eventLogGroupBox.Name = "eventLogGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.eventLogGroupBox, new System.Drawing.Size(200, 110));
            this.eventLogGroupBox.Size = new System.Drawing.Size(841, 254);
            this.eventLogGroupBox.TabIndex = 0;
            this.eventLogGroupBox.Text = "eventLogGroupBox";
            // 
            // ultraGridBagLayoutPanel2
            // 
            this.ultraGridBagLayoutPanel2.Controls.Add(this.eventLogLabel);
            this.ultraGridBagLayoutPanel2.Controls.Add(this.eventLogTextBox);
            this.ultraGridBagLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.ultraGridBagLayoutPanel2.Name = "ultraGridBagLayoutPanel2";
            this.ultraGridBagLayoutPanel2.Size = new System.Drawing.Size(835, 235);
            this.ultraGridBagLayoutPanel2.TabIndex = 0;
            // 
            // eventLogLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.eventLogLabel.Appearance = appearance1;
            gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint2.Insets.Left = 10;
            gridBagConstraint2.Insets.Top = 15;
            gridBagConstraint2.OriginX = 0;
            gridBagConstraint2.OriginY = 0;
            gridBagConstraint2.WeightY = 10F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.eventLogLabel, gridBagConstraint2);
            this.eventLogLabel.Location = new System.Drawing.Point(10, 15);
            this.eventLogLabel.Name = "eventLogLabel";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.eventLogLabel, new System.Drawing.Size(100, 23));
            this.eventLogLabel.Size = new System.Drawing.Size(825, 30);
            this.eventLogLabel.TabIndex = 1;
            this.eventLogLabel.Text = "eventLogLabel";
            // 
            // eventLogTextBox
            // 
            this.eventLogTextBox.BackColor = System.Drawing.Color.White;
            gridBagConstraint3.Anchor = Infragistics.Win.Layout.AnchorType.TopLeft;
            gridBagConstraint3.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint3.Insets.Bottom = 10;
            gridBagConstraint3.Insets.Left = 10;
            gridBagConstraint3.Insets.Right = 10;
            gridBagConstraint3.Insets.Top = 10;
            gridBagConstraint3.OriginX = 0;
            gridBagConstraint3.OriginY = 1;
            gridBagConstraint3.WeightX = 100F;
            gridBagConstraint3.WeightY = 100F;
            this.ultraGridBagLayoutPanel2.SetGridBagConstraint(this.eventLogTextBox, gridBagConstraint3);
            this.eventLogTextBox.Location = new System.Drawing.Point(10, 55);
            this.eventLogTextBox.Name = "eventLogTextBox";
            this.ultraGridBagLayoutPanel2.SetPreferredSize(this.eventLogTextBox, new System.Drawing.Size(100, 96));
            this.eventLogTextBox.ReadOnly = true;
            this.eventLogTextBox.Size = new System.Drawing.Size(815, 170);
            this.eventLogTextBox.TabIndex = 0;
            this.eventLogTextBox.Text = "";
            this.eventLogTextBox.WordWrap = false;
            // 
            // AutomaticEventLogPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticEventLogPage";
            this.Size = new System.Drawing.Size(841, 254);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.eventLogGroupBox)).EndInit();
            this.eventLogGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel2)).EndInit();
            this.ultraGridBagLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox eventLogGroupBox;
        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel2;
        private System.Windows.Forms.RichTextBox eventLogTextBox;
        private Infragistics.Win.Misc.UltraLabel eventLogLabel;
    }
}
