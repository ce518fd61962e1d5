namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp
{
    partial class ChannelsSettingsPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelsSettingsPage));
            this.m_channelsCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_host = new System.Windows.Forms.Panel();
            this.m_channelGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_channelsCombobox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_channelGroupBox)).BeginInit();
            this.m_channelGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_channelsCombobox
            // 
            this.m_channelsCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            resources.ApplyResources(this.m_channelsCombobox, "m_channelsCombobox");
            this.m_channelsCombobox.Name = "m_channelsCombobox";
            this.m_channelsCombobox.SelectionChanged += new System.EventHandler(this.ChannelSelectionChanged);
            // 
            // m_host
            // 
            resources.ApplyResources(this.m_host, "m_host");
            this.m_host.Name = "m_host";
            // 
            // m_channelGroupBox
            // 
            resources.ApplyResources(this.m_channelGroupBox, "m_channelGroupBox");
            this.m_channelGroupBox.Controls.Add(this.m_channelsCombobox);
            this.m_channelGroupBox.Name = "m_channelGroupBox";
            // 
            // ChannelsSettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_host);
            this.Controls.Add(this.m_channelGroupBox);
            this.Name = "ChannelsSettingsPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_channelsCombobox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_channelGroupBox)).EndInit();
            this.m_channelGroupBox.ResumeLayout(false);
            this.m_channelGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_channelsCombobox;
        private System.Windows.Forms.Panel m_host;
        private Infragistics.Win.Misc.UltraGroupBox m_channelGroupBox;
    }
}
