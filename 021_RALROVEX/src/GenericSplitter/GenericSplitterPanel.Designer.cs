namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    using System;

    partial class GenericSplitterPanel
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Bereinigen aller verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button btnCollapse;
        private Infragistics.Win.Misc.UltraPanel headerPanel;
        protected System.Windows.Forms.Panel controlHost;
        protected System.Windows.Forms.Label titleLabel;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericSplitterPanel));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.titleLabel = new System.Windows.Forms.Label();
            this.btnCollapse = new System.Windows.Forms.Button();
            this.controlHost = new System.Windows.Forms.Panel();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.headerPanel = new Infragistics.Win.Misc.UltraPanel();
            this.headerPanel.ClientArea.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
            this.titleLabel.Location = new System.Drawing.Point(23, 6);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.titleLabel.Size = new System.Drawing.Size(42, 13);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Title";
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.titleLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TitleLabelOnMouseClick);
            // 
            // btnCollapse
            // 
            this.btnCollapse.BackColor = System.Drawing.Color.Transparent;
            this.btnCollapse.FlatAppearance.BorderSize = 0;
            this.btnCollapse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCollapse.ForeColor = System.Drawing.Color.Transparent;
            this.btnCollapse.Location = new System.Drawing.Point(6, 7);
            this.btnCollapse.Name = "btnCollapse";
            this.btnCollapse.Size = new System.Drawing.Size(11, 11);
            this.btnCollapse.TabIndex = 1;
            this.btnCollapse.UseVisualStyleBackColor = false;
            this.btnCollapse.Click += new System.EventHandler(this.ButtonCollapseOnClick);
            // 
            // controlHost
            // 
            this.controlHost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.controlHost.Location = new System.Drawing.Point(0, 25);
            this.controlHost.Margin = new System.Windows.Forms.Padding(0);
            this.controlHost.Name = "controlHost";
            this.controlHost.Size = new System.Drawing.Size(326, 192);
            this.controlHost.TabIndex = 3;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "up");
            this.imageList.Images.SetKeyName(1, "down");
            // 
            // headerPanel
            // 
            appearance1.BorderColor = System.Drawing.Color.CornflowerBlue;
            appearance1.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance1.ImageBackground")));
            appearance1.ImageBackgroundOrigin = Infragistics.Win.ImageBackgroundOrigin.ControlBorder;
            appearance1.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 0, 5, 0);
            appearance1.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.headerPanel.Appearance = appearance1;
            this.headerPanel.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.headerPanel.ClientArea.Controls.Add(this.btnCollapse);
            this.headerPanel.ClientArea.Controls.Add(this.titleLabel);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(326, 25);
            this.headerPanel.TabIndex = 2;
            this.headerPanel.MouseClickClient += new System.Windows.Forms.MouseEventHandler(this.HeaderPanelOnMouseClickClient);
            // 
            // GenericSplitterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.controlHost);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "GenericSplitterPanel";
            this.Size = new System.Drawing.Size(326, 219);
            this.headerPanel.ClientArea.ResumeLayout(false);
            this.headerPanel.ClientArea.PerformLayout();
            this.headerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
