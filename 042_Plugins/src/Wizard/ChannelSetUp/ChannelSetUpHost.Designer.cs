using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp
{
    public partial class ChannelSetUpHost
    {
        private IContainer components;
        private Panel m_panel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ReSharper disable SuggestBaseTypeForParameter
        private void InitializeComponent()
        {
            this.m_panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // m_panel
            // 
            this.m_panel.AutoSize = true;
            this.m_panel.BackColor = System.Drawing.Color.White;
            this.m_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel.Location = new System.Drawing.Point(0, 0);
            this.m_panel.Name = "m_panel";
            this.m_panel.Size = new System.Drawing.Size(410, 300);
            this.m_panel.TabIndex = 18;
            // 
            // ChannelSetUpHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.m_panel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ChannelSetUpHost";
            this.Size = new System.Drawing.Size(410, 300);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        // ReSharper restore SuggestBaseTypeForParameter
    }
}
