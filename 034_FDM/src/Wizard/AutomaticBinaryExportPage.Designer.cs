using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticBinaryExportPage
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
            this.binaryExportJobControl = new Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticBinaryExportJobControl();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.binaryExportBox = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.binaryExportBox)).BeginInit();
            this.binaryExportBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // binaryExportJobControl
            // 
            this.binaryExportJobControl.AutoScroll = true;
            this.binaryExportJobControl.IsFilePathVisible = true;
            this.binaryExportJobControl.Location = new System.Drawing.Point(7, 18);
            this.binaryExportJobControl.Margin = new System.Windows.Forms.Padding(4);
            this.binaryExportJobControl.Name = "binaryExportJobControl";
            this.binaryExportJobControl.Size = new System.Drawing.Size(577, 173);
            this.binaryExportJobControl.TabIndex = 3;
            this.binaryExportJobControl.OnSettingsChanged += new System.EventHandler<System.EventArgs>(this.binaryExportJobControl_OnSettingsChanged);
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.binaryExportBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(841, 254);
            this.ultraGridBagLayoutPanel1.TabIndex = 4;
            // 
            // binaryExportBox
            // 
            this.binaryExportBox.ContentPadding.Bottom = 10;
            this.binaryExportBox.ContentPadding.Left = 10;
            this.binaryExportBox.ContentPadding.Right = 10;
            this.binaryExportBox.ContentPadding.Top = 15;
            this.binaryExportBox.Controls.Add(this.binaryExportJobControl);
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
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.binaryExportBox, gridBagConstraint1);
            this.binaryExportBox.Location = new System.Drawing.Point(10, 15);
            this.binaryExportBox.MaximumSize = new System.Drawing.Size(0, 220);
            this.binaryExportBox.Name = "binaryExportBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.binaryExportBox, new System.Drawing.Size(200, 110));
            this.binaryExportBox.Size = new System.Drawing.Size(821, 220);
            this.binaryExportBox.TabIndex = 0;
            this.binaryExportBox.Text = "binExportGroupBox";
            // 
            // AutomaticBinaryExportPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 250);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticBinaryExportPage";
            this.Size = new System.Drawing.Size(841, 254);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.binaryExportBox)).EndInit();
            this.binaryExportBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic.AutomaticBinaryExportJobControl binaryExportJobControl;
        private UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
        private UltraGroupBox binaryExportBox;
    }
}
