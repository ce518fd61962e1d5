namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend
{
    partial class ChartLegendGroup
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
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartLegendGroup));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.m_panel = new Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeFlowLayoutPanel(this.components);
            this.m_down = new System.Windows.Forms.Button();
            this.m_up = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel(this.components);
            this.tableLayoutPanel2 = new Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel(this.components);
            this.m_reduceData = new Infragistics.Win.Misc.UltraLabel();
            this.m_invalidCheckSum = new Infragistics.Win.Misc.UltraLabel();
            this._ultraToolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panel
            // 
            this.m_panel.BackColor = System.Drawing.Color.Transparent;
            this.m_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_panel.Location = new System.Drawing.Point(0, 0);
            this.m_panel.Margin = new System.Windows.Forms.Padding(0);
            this.m_panel.Name = "m_panel";
            this.m_panel.Size = new System.Drawing.Size(270, 321);
            this.m_panel.TabIndex = 4;
            this.m_panel.WrapContents = false;
            // 
            // m_down
            // 
            this.m_down.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_down.BackColor = System.Drawing.Color.Transparent;
            this.m_down.FlatAppearance.BorderSize = 0;
            this.m_down.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_down.Image = ((System.Drawing.Image)(resources.GetObject("m_down.Image")));
            this.m_down.Location = new System.Drawing.Point(244, 0);
            this.m_down.Margin = new System.Windows.Forms.Padding(0);
            this.m_down.Name = "m_down";
            this.m_down.Size = new System.Drawing.Size(26, 20);
            this.m_down.TabIndex = 6;
            this.m_down.UseVisualStyleBackColor = false;
            this.m_down.Click += new System.EventHandler(this.OnDownButtonClick);
            // 
            // m_up
            // 
            this.m_up.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_up.BackColor = System.Drawing.Color.Transparent;
            this.m_up.FlatAppearance.BorderSize = 0;
            this.m_up.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_up.Image = ((System.Drawing.Image)(resources.GetObject("m_up.Image")));
            this.m_up.Location = new System.Drawing.Point(244, 0);
            this.m_up.Margin = new System.Windows.Forms.Padding(0);
            this.m_up.Name = "m_up";
            this.m_up.Size = new System.Drawing.Size(26, 20);
            this.m_up.TabIndex = 5;
            this.m_up.UseVisualStyleBackColor = false;
            this.m_up.Click += new System.EventHandler(this.OnUpButtonClick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.m_panel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 20);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(270, 341);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.Controls.Add(this.m_reduceData, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.m_down, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 321);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(270, 20);
            this.tableLayoutPanel2.TabIndex = 7;
            // 
            // m_reduceData
            // 
            appearance1.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            appearance1.TextVAlignAsString = "Bottom";
            this.m_reduceData.Appearance = appearance1;
            this.m_reduceData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_reduceData.Location = new System.Drawing.Point(0, 0);
            this.m_reduceData.Margin = new System.Windows.Forms.Padding(0);
            this.m_reduceData.Name = "m_reduceData";
            this.m_reduceData.Size = new System.Drawing.Size(240, 20);
            this.m_reduceData.TabIndex = 9;
            this.m_reduceData.WrapText = false;
            // 
            // m_invalidCheckSum
            // 
            this.m_invalidCheckSum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            appearance2.TextVAlignAsString = "Bottom";
            this.m_invalidCheckSum.Appearance = appearance2;
            this.m_invalidCheckSum.Location = new System.Drawing.Point(0, 360);
            this.m_invalidCheckSum.Margin = new System.Windows.Forms.Padding(0);
            this.m_invalidCheckSum.Name = "m_invalidCheckSum";
            this.m_invalidCheckSum.Size = new System.Drawing.Size(240, 14);
            this.m_invalidCheckSum.TabIndex = 8;
            this.m_invalidCheckSum.WrapText = false;
            // 
            // _ultraToolTipManager
            // 
            this._ultraToolTipManager.ContainingControl = this;
            // 
            // ChartLegendGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_invalidCheckSum);
            this.Controls.Add(this.m_up);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ChartLegendGroup";
            this.Size = new System.Drawing.Size(270, 380);
            this.SizeChanged += new System.EventHandler(this.ChartLegendGroupResize);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeFlowLayoutPanel m_panel;
        private System.Windows.Forms.Button m_up;
        private System.Windows.Forms.Button m_down;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.Misc.UltraLabel m_invalidCheckSum;
        private Infragistics.Win.Misc.UltraLabel m_reduceData;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel tableLayoutPanel2;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager _ultraToolTipManager;
    }
}
