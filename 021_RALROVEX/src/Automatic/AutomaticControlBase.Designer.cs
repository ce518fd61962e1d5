namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    partial class AutomaticControlBase
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AutomaticControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(850, 570);
            this.Name = "AutomaticControlBase";
            this.Size = new System.Drawing.Size(880, 579);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
