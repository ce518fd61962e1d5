namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend
{
    partial class ChartLegendItemGroup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartLegendItemGroup));
            this.m_panel = new Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeFlowLayoutPanel();
            this.m_deviceName = new System.Windows.Forms.Label();
            this.m_up = new System.Windows.Forms.Button();
            this.m_down = new System.Windows.Forms.Button();
            this.m_timeRange = new System.Windows.Forms.Label();
            this.m_mainTable = new Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel();
            this.tableLayoutPanel2 = new Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel();
            this.tableLayoutPanel3 = new Jalvirio.Fdm.Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel();
            this.m_mainTable.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panel
            // 
            this.m_panel.AutoSize = true;
            this.m_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_panel.Location = new System.Drawing.Point(0, 0);
            this.m_panel.Margin = new System.Windows.Forms.Padding(0);
            this.m_panel.Name = "m_panel";
            this.m_panel.Size = new System.Drawing.Size(241, 74);
            this.m_panel.TabIndex = 1;
            this.m_panel.WrapContents = false;
            // 
            // m_deviceName
            // 
            this.m_deviceName.AutoSize = true;
            this.m_deviceName.Location = new System.Drawing.Point(0, 0);
            this.m_deviceName.Margin = new System.Windows.Forms.Padding(0);
            this.m_deviceName.Name = "m_deviceName";
            this.m_deviceName.Size = new System.Drawing.Size(35, 13);
            this.m_deviceName.TabIndex = 4;
            this.m_deviceName.Text = "label1";
            // 
            // m_up
            // 
            this.m_up.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_up.BackColor = System.Drawing.Color.Transparent;
            this.m_up.FlatAppearance.BorderSize = 0;
            this.m_up.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_up.Image = ((System.Drawing.Image)(resources.GetObject("m_up.Image")));
            this.m_up.Location = new System.Drawing.Point(3, 3);
            this.m_up.Name = "m_up";
            this.m_up.Size = new System.Drawing.Size(26, 20);
            this.m_up.TabIndex = 2;
            this.m_up.UseVisualStyleBackColor = false;
            this.m_up.Click += new System.EventHandler(this.OnUpButtonClick);
            // 
            // m_down
            // 
            this.m_down.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_down.BackColor = System.Drawing.Color.Transparent;
            this.m_down.FlatAppearance.BorderSize = 0;
            this.m_down.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_down.Image = ((System.Drawing.Image)(resources.GetObject("m_down.Image")));
            this.m_down.Location = new System.Drawing.Point(3, 51);
            this.m_down.Name = "m_down";
            this.m_down.Size = new System.Drawing.Size(26, 20);
            this.m_down.TabIndex = 5;
            this.m_down.UseVisualStyleBackColor = false;
            this.m_down.Click += new System.EventHandler(this.OnDownButtonClick);
            // 
            // m_timeRange
            // 
            this.m_timeRange.AutoSize = true;
            this.m_timeRange.Location = new System.Drawing.Point(0, 13);
            this.m_timeRange.Margin = new System.Windows.Forms.Padding(0);
            this.m_timeRange.Name = "m_timeRange";
            this.m_timeRange.Size = new System.Drawing.Size(35, 13);
            this.m_timeRange.TabIndex = 6;
            this.m_timeRange.Text = "label1";
            // 
            // m_mainTable
            // 
            this.m_mainTable.ColumnCount = 1;
            this.m_mainTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_mainTable.Controls.Add(this.m_deviceName, 0, 0);
            this.m_mainTable.Controls.Add(this.m_timeRange, 0, 1);
            this.m_mainTable.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.m_mainTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mainTable.Location = new System.Drawing.Point(0, 0);
            this.m_mainTable.Margin = new System.Windows.Forms.Padding(0);
            this.m_mainTable.Name = "m_mainTable";
            this.m_mainTable.RowCount = 3;
            this.m_mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_mainTable.Size = new System.Drawing.Size(270, 100);
            this.m_mainTable.TabIndex = 7;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.m_panel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 26);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(270, 74);
            this.tableLayoutPanel2.TabIndex = 7;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.m_up, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.m_down, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(241, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(29, 74);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // ChartLegendItemGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_mainTable);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ChartLegendItemGroup";
            this.Size = new System.Drawing.Size(270, 100);
            this.m_mainTable.ResumeLayout(false);
            this.m_mainTable.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Common.SharedUserInterfaces.FlickerFreeFlowLayoutPanel m_panel;
        private System.Windows.Forms.Button m_up;
        private System.Windows.Forms.Button m_down;
        private System.Windows.Forms.Label m_deviceName;
        private System.Windows.Forms.Label m_timeRange;
        private Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel m_mainTable;
        private Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel tableLayoutPanel2;
        private Common.SharedUserInterfaces.FlickerFreeTableLayoutPanel tableLayoutPanel3;
    }
}
