namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticSelectDevicePage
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
            this.selectDeviceBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.plantView = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantView();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selectDeviceBox)).BeginInit();
            this.selectDeviceBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.selectDeviceBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(866, 484);
            this.ultraGridBagLayoutPanel1.TabIndex = 4;
            // 
            // selectDeviceBox
            // 
            this.selectDeviceBox.ContentPadding.Bottom = 10;
            this.selectDeviceBox.ContentPadding.Left = 10;
            this.selectDeviceBox.ContentPadding.Right = 10;
            this.selectDeviceBox.ContentPadding.Top = 15;
            this.selectDeviceBox.Controls.Add(this.plantView);
            gridBagConstraint1.Anchor = Infragistics.Win.Layout.AnchorType.Center;
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 10;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.selectDeviceBox, gridBagConstraint1);
            this.selectDeviceBox.Location = new System.Drawing.Point(10, 10);
            this.selectDeviceBox.Name = "selectDeviceBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.selectDeviceBox, new System.Drawing.Size(200, 110));
            this.selectDeviceBox.Size = new System.Drawing.Size(846, 464);
            this.selectDeviceBox.TabIndex = 0;
            this.selectDeviceBox.Text = "Select Device";
            // 
            // plantView
            // 
            this.plantView.BackColor = System.Drawing.SystemColors.Window;
            this.plantView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plantView.Location = new System.Drawing.Point(13, 31);
            this.plantView.Name = "plantView";
            this.plantView.Size = new System.Drawing.Size(820, 420);
            this.plantView.TabIndex = 0;
            this.plantView.TimeColumnsVisible = true;
            // 
            // AutomaticSelectDevicePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(670, 480);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticSelectDevicePage";
            this.Size = new System.Drawing.Size(866, 484);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selectDeviceBox)).EndInit();
            this.selectDeviceBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private Infragistics.Win.Misc.UltraGroupBox selectDeviceBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantView plantView;
    }
}
