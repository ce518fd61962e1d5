namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    partial class ReducedSplitterHost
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ReducedSplitterHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ReducedSplitterHost";
            this.Size = new System.Drawing.Size(250, 250);
            this.Resize += new System.EventHandler(this.ReducedSplitterHostOnResize);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
