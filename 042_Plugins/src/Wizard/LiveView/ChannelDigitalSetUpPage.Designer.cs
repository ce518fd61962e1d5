namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
    partial class ChannelDigitalSetUpPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label2;
        private Infragistics.Win.UltraWinEditors.UltraColorPicker m_colorPicker;
        private Infragistics.Win.Misc.UltraGroupBox m_channelGroupBox;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelDigitalSetUpPage));
            this.label2 = new System.Windows.Forms.Label();
            this.m_colorPicker = new Infragistics.Win.UltraWinEditors.UltraColorPicker();
            this.m_channelGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_colorPicker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_channelGroupBox)).BeginInit();
            this.m_channelGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_colorPicker
            // 
            this.m_colorPicker.Color = System.Drawing.SystemColors.Control;
            this.m_colorPicker.DefaultColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.m_colorPicker, "m_colorPicker");
            this.m_colorPicker.Name = "m_colorPicker";
            // 
            // m_channelGroupBox
            // 
            this.m_channelGroupBox.Controls.Add(this.label2);
            this.m_channelGroupBox.Controls.Add(this.m_colorPicker);
            resources.ApplyResources(this.m_channelGroupBox, "m_channelGroupBox");
            this.m_channelGroupBox.Name = "m_channelGroupBox";
            // 
            // ChannelDigitalSetUpPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_channelGroupBox);
            resources.ApplyResources(this, "$this");
            this.Name = "ChannelDigitalSetUpPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_colorPicker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_channelGroupBox)).EndInit();
            this.m_channelGroupBox.ResumeLayout(false);
            this.m_channelGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
