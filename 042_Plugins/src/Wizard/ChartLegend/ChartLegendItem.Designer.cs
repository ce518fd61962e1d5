namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend
{
    using System.Windows.Forms;

    partial class ChartLegendItem
    {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_isChecked;
        private Infragistics.Win.Misc.UltraLabel m_itemColor;
        private Infragistics.Win.Misc.UltraLabel m_title;
        private ToolTip _toolTip;

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Visual Studio Designer", "2008")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            _toolTip = new ToolTip(components);
            m_itemColor = new Infragistics.Win.Misc.UltraLabel();
            m_title = new Infragistics.Win.Misc.UltraLabel();
            m_isChecked = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(m_isChecked)).BeginInit();
            SuspendLayout();
            // 
            // m_itemColor
            // 
            this.m_itemColor.Location = new System.Drawing.Point(19, 10);
            this.m_itemColor.Name = "m_itemColor";
            this.m_itemColor.Size = new System.Drawing.Size(20, 3);
            this.m_itemColor.TabIndex = 1;
            // 
            // m_title
            // 
            m_title.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            appearance2.TextVAlignAsString = "Middle";
            m_title.Appearance = appearance2;
            appearance1.Cursor = Cursors.Hand;
            this.m_title.HotTrackAppearance = appearance1;
            this.m_title.Location = new System.Drawing.Point(43, 0);
            this.m_title.Margin = new Padding(0);
            this.m_title.Name = "m_title";
            this.m_title.Size = new System.Drawing.Size(197, LEGEND_ITEM_HEIGHT);
            this.m_title.TabIndex = 2;
            this.m_title.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // m_isChecked
            // 
            this.m_isChecked.Location = new System.Drawing.Point(2, 2);
            this.m_isChecked.Name = "m_isChecked";
            this.m_isChecked.Size = new System.Drawing.Size(14, 20);
            this.m_isChecked.TabIndex = 0;
            // 
            // ChartLegendItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_title);
            this.Controls.Add(this.m_itemColor);
            this.Controls.Add(this.m_isChecked);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ChartLegendItem";
            this.Size = new System.Drawing.Size(240, LEGEND_ITEM_HEIGHT);
            m_isChecked.CheckedChanged += new System.EventHandler(OnCheckedChanged);
            m_title.MouseClick += OnTitleMouseClick;
            ((System.ComponentModel.ISupportInitialize)(this.m_isChecked)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
