/*
 * Shows a small fixed dialog with a marquee progress bar for work of unknown length. It has no
 * control box, so the code that shows it must also close it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Progress
{
    internal class IndeterminateProgressDialog : Form
    {
        private IContainer components;

        private ProgressBar progressBar1;

        public IndeterminateProgressDialog()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            progressBar1 = new System.Windows.Forms.ProgressBar();
            SuspendLayout();
            // 
            // progressBar1
            // 
            progressBar1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            progressBar1.Location = new System.Drawing.Point(12, 12);
            progressBar1.MarqueeAnimationSpeed = 50;
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(460, 23);
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 0;
            // 
            // IndeterminateProgressDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(484, 50);
            ControlBox = false;
            Controls.Add(progressBar1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "IndeterminateProgressDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "UpdateDatabaseProgressDialog";
            ResumeLayout(false);
        }
    }
}
