namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticTimeSynchronizePage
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
            this.timeSyncGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.timeSyncJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTimeSyncJobControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeSyncGroupBox)).BeginInit();
            this.timeSyncGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.timeSyncGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 254);
            this.ultraGridBagLayoutPanel1.TabIndex = 3;
            // 
            // timeSyncGroupBox
            // 
            this.timeSyncGroupBox.ContentPadding.Bottom = 10;
            this.timeSyncGroupBox.ContentPadding.Left = 10;
            this.timeSyncGroupBox.ContentPadding.Right = 10;
            this.timeSyncGroupBox.ContentPadding.Top = 15;
            this.timeSyncGroupBox.Controls.Add(this.timeSyncJobControl);
            this.timeSyncGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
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
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.timeSyncGroupBox, gridBagConstraint1);
            this.timeSyncGroupBox.Location = new System.Drawing.Point(0, 0);
            this.timeSyncGroupBox.MaximumSize = new System.Drawing.Size(0, 200);
            this.timeSyncGroupBox.Name = "timeSyncGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.timeSyncGroupBox, new System.Drawing.Size(200, 110));
            this.timeSyncGroupBox.Size = new System.Drawing.Size(841, 200);
            this.timeSyncGroupBox.TabIndex = 0;
            this.timeSyncGroupBox.Text = "ultraGroupBox1";
            // 
            // timeSyncJobControl
            // 
            this.timeSyncJobControl.AutoScroll = true;
            this.timeSyncJobControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.timeSyncJobControl.Location = new System.Drawing.Point(13, 31);
            this.timeSyncJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.timeSyncJobControl.Name = "timeSyncJobControl";
            this.timeSyncJobControl.Size = new System.Drawing.Size(815, 156);
            this.timeSyncJobControl.TabIndex = 0;
            this.timeSyncJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.automaticTimeSyncJobControl1_OnSettingsChanged);
            // 
            // AutomaticTimeSynchronizePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticTimeSynchronizePage";
            this.Size = new System.Drawing.Size(841, 254);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeSyncGroupBox)).EndInit();
            this.timeSyncGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox timeSyncGroupBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticTimeSyncJobControl timeSyncJobControl;
    }
}
