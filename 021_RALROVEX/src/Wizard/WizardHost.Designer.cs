namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
    partial class WizardHost
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_MainPanel = new System.Windows.Forms.Panel();
            this.m_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_tablePanel = new System.Windows.Forms.TableLayoutPanel();
            this._dummyPanel = new System.Windows.Forms.Panel();
            this._headerPanel = new Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard.HeaderPanel();
            this.m_tablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.BackColor = System.Drawing.Color.White;
            this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_ToolStrip.Size = new System.Drawing.Size(509, 25);
            this.m_ToolStrip.TabIndex = 1;
            this.m_ToolStrip.TabStop = true;
            this.m_ToolStrip.Text = "toolStrip1";
            // 
            // m_MainPanel
            // 
            this.m_MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MainPanel.Location = new System.Drawing.Point(6, 70);
            this.m_MainPanel.Margin = new System.Windows.Forms.Padding(6, 6, 6, 5);
            this.m_MainPanel.Name = "m_MainPanel";
            this.m_MainPanel.Size = new System.Drawing.Size(497, 253);
            this.m_MainPanel.TabIndex = 4;
            // 
            // m_FlowLayoutPanel
            // 
            this.m_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.m_FlowLayoutPanel.Location = new System.Drawing.Point(6, 331);
            this.m_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(6, 3, 6, 6);
            this.m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
            this.m_FlowLayoutPanel.Size = new System.Drawing.Size(497, 29);
            this.m_FlowLayoutPanel.TabIndex = 5;
            // 
            // m_tablePanel
            // 
            this.m_tablePanel.AutoScroll = true;
            this.m_tablePanel.AutoScrollMinSize = new System.Drawing.Size(300, 0);
            this.m_tablePanel.ColumnCount = 1;
            this.m_tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tablePanel.Controls.Add(this.m_FlowLayoutPanel, 0, 3);
            this.m_tablePanel.Controls.Add(this.m_MainPanel, 0, 2);
            this.m_tablePanel.Controls.Add(this._headerPanel, 0, 1);
            this.m_tablePanel.Controls.Add(this._dummyPanel, 0, 0);
            this.m_tablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tablePanel.Location = new System.Drawing.Point(0, 25);
            this.m_tablePanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_tablePanel.Name = "m_tablePanel";
            this.m_tablePanel.RowCount = 4;
            this.m_tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.m_tablePanel.Size = new System.Drawing.Size(509, 366);
            this.m_tablePanel.TabIndex = 0;
            // 
            // _dummyPanel
            // 
            this._dummyPanel.BackColor = System.Drawing.Color.Transparent;
            this._dummyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dummyPanel.Location = new System.Drawing.Point(0, 0);
            this._dummyPanel.Margin = new System.Windows.Forms.Padding(0);
            this._dummyPanel.Name = "_dummyPanel";
            this._dummyPanel.Size = new System.Drawing.Size(509, 20);
            this._dummyPanel.TabIndex = 6;
            // 
            // _headerPanel
            // 
            this._headerPanel.BackColor = System.Drawing.SystemColors.Window;
            this._headerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._headerPanel.ExtendedText = "extendedText lineline21 gT\r\nextendedText line2 gT";
            this._headerPanel.ExtendedTitle = "extendedHeaderg";
            this._headerPanel.Image = null;
            this._headerPanel.Location = new System.Drawing.Point(0, 20);
            this._headerPanel.Logo = null;
            this._headerPanel.Margin = new System.Windows.Forms.Padding(0);
            this._headerPanel.Name = "_headerPanel";
            this._headerPanel.Size = new System.Drawing.Size(509, 44);
            this._headerPanel.TabIndex = 3;
            this._headerPanel.TitleText = "Title";
            this._headerPanel.DoubleClick += new System.EventHandler(this.HandlerHeaderPanelDoubleClick);
            // 
            // WizardHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_tablePanel);
            this.Controls.Add(this.m_ToolStrip);
            this.Name = "WizardHost";
            this.Size = new System.Drawing.Size(509, 391);
            this.m_tablePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private HeaderPanel _headerPanel;
        private System.Windows.Forms.ToolStrip m_ToolStrip;
        private System.Windows.Forms.Panel m_MainPanel;
        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel m_tablePanel;
        private System.Windows.Forms.Panel _dummyPanel;
    }
}
