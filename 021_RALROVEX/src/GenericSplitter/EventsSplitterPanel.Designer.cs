namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    partial class EventsSplitterPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsSplitterPanel));
            this.m_Devices = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_deviceLabel = new System.Windows.Forms.Label();
            this.m_Categories = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_categoryLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_Devices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Categories)).BeginInit();
            this.SuspendLayout();
            // 
            // controlHost
            // 
            resources.ApplyResources(this.controlHost, "controlHost");
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            // 
            // m_Devices
            // 
            this.m_Devices.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.m_Devices, "m_Devices");
            this.m_Devices.Name = "m_Devices";
            this.m_Devices.SelectionChanged += new System.EventHandler(this.FilterEvents);
            // 
            // m_deviceLabel
            // 
            this.m_deviceLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(214)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.m_deviceLabel, "m_deviceLabel");
            this.m_deviceLabel.Name = "m_deviceLabel";
            // 
            // m_Categories
            // 
            this.m_Categories.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.m_Categories, "m_Categories");
            this.m_Categories.Name = "m_Categories";
            this.m_Categories.SelectionChanged += new System.EventHandler(this.FilterEvents);
            // 
            // m_categoryLabel
            // 
            this.m_categoryLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(214)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.m_categoryLabel, "m_categoryLabel");
            this.m_categoryLabel.Name = "m_categoryLabel";
            // 
            // EventsSplitterPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientHeight = 401;
            this.Controls.Add(this.m_Categories);
            this.Controls.Add(this.m_categoryLabel);
            this.Controls.Add(this.m_Devices);
            this.Controls.Add(this.m_deviceLabel);
            this.Name = "EventsSplitterPanel";
            this.Controls.SetChildIndex(this.controlHost, 0);
            this.Controls.SetChildIndex(this.m_deviceLabel, 0);
            this.Controls.SetChildIndex(this.m_Devices, 0);
            this.Controls.SetChildIndex(this.m_categoryLabel, 0);
            this.Controls.SetChildIndex(this.m_Categories, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_Devices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Categories)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_Devices;
        private System.Windows.Forms.Label m_deviceLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_Categories;
        private System.Windows.Forms.Label m_categoryLabel;
    }
}
