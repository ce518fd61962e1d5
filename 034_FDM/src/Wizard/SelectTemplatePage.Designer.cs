namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    partial class AutomaticSelectTemplatePage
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
            this.templateGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGridBagLayoutPanel1 = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.templateView = new Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateView();
            ((System.ComponentModel.ISupportInitialize)(this.templateGroupBox)).BeginInit();
            this.templateGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).BeginInit();
            this.ultraGridBagLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // templateGroupBox
            // 
            this.templateGroupBox.ContentPadding.Bottom = 10;
            this.templateGroupBox.ContentPadding.Left = 10;
            this.templateGroupBox.ContentPadding.Right = 10;
            this.templateGroupBox.ContentPadding.Top = 15;
            this.templateGroupBox.Controls.Add(this.templateView);
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.Insets.Bottom = 10;
            gridBagConstraint1.Insets.Left = 10;
            gridBagConstraint1.Insets.Right = 10;
            gridBagConstraint1.Insets.Top = 10;
            gridBagConstraint1.OriginX = 0;
            gridBagConstraint1.OriginY = 0;
            gridBagConstraint1.WeightX = 100F;
            gridBagConstraint1.WeightY = 100F;
            this.ultraGridBagLayoutPanel1.SetGridBagConstraint(this.templateGroupBox, gridBagConstraint1);
            this.templateGroupBox.Location = new System.Drawing.Point(10, 10);
            this.templateGroupBox.Margin = new System.Windows.Forms.Padding(3, 30, 3, 3);
            this.templateGroupBox.Name = "templateGroupBox";
            this.ultraGridBagLayoutPanel1.SetPreferredSize(this.templateGroupBox, new System.Drawing.Size(866, 251));
            this.templateGroupBox.Size = new System.Drawing.Size(846, 470);
            this.templateGroupBox.TabIndex = 3;
            this.templateGroupBox.Text = "Vorlagen";
            // 
            // ultraGridBagLayoutPanel1
            // 
            this.ultraGridBagLayoutPanel1.Controls.Add(this.templateGroupBox);
            this.ultraGridBagLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridBagLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraGridBagLayoutPanel1.Name = "ultraGridBagLayoutPanel1";
            this.ultraGridBagLayoutPanel1.Size = new System.Drawing.Size(866, 490);
            this.ultraGridBagLayoutPanel1.TabIndex = 4;
            // 
            // templateView
            // 
            this.templateView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateView.Location = new System.Drawing.Point(13, 31);
            this.templateView.Name = "templateView";
            this.templateView.Size = new System.Drawing.Size(820, 426);
            this.templateView.TabIndex = 0;
            // 
            // AutomaticSelectTemplatePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(670, 480);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGridBagLayoutPanel1);
            this.Name = "AutomaticSelectTemplatePage";
            this.Size = new System.Drawing.Size(866, 490);
            ((System.ComponentModel.ISupportInitialize)(this.templateGroupBox)).EndInit();
            this.templateGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridBagLayoutPanel1)).EndInit();
            this.ultraGridBagLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraGroupBox templateGroupBox;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateView templateView;
        private Infragistics.Win.Misc.UltraGridBagLayoutPanel ultraGridBagLayoutPanel1;
    }
}
