namespace Jalvirio.Fdm.Plugin.Reporting
{
    using System;
    using Jalvirio.Fdm.Common.Resources.Reporting;

    partial class ReportingWindow
    {
        #region Standard Windows Form Code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportingWindow));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripPrintButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripHelpButton = new System.Windows.Forms.ToolStripButton();
            this.webPanel = new System.Windows.Forms.Panel();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.White;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripPrintButton,
            this.toolStripHelpButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.TabStop = true;
            this.toolStrip1.Tag = "1";
            // 
            // toolStripPrintButton
            // 
            this.toolStripPrintButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripPrintButton.Image = global::Jalvirio.Fdm.Plugin.Reporting.Properties.Resources.printer3_24_24;
            resources.ApplyResources(this.toolStripPrintButton, "toolStripPrintButton");
            this.toolStripPrintButton.Name = "toolStripPrintButton";
            this.toolStripPrintButton.Click += new System.EventHandler(this.OnToolStripPrintButtonClicked);
            // 
            // toolStripHelpButton
            // 
            this.toolStripHelpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripHelpButton.Image = global::Jalvirio.Fdm.Plugin.Reporting.Properties.Resources.help2_24_24;
            resources.ApplyResources(this.toolStripHelpButton, "toolStripHelpButton");
            this.toolStripHelpButton.Name = "toolStripHelpButton";
            this.toolStripHelpButton.Click += new System.EventHandler(this.OnToolStripHelpButtonClicked);
            // 
            // webPanel
            // 
            resources.ApplyResources(this.webPanel, "webPanel");
            this.webPanel.Name = "webPanel";
            // 
            // ReportingWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.webPanel);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ReportingWindow";
            this.Load += new System.EventHandler(this.OnReportingWindowLoad);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
        
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripPrintButton;
        private System.Windows.Forms.ToolStripButton toolStripHelpButton;
        private System.Windows.Forms.Panel webPanel;
    }

    public class ReportingLoadingEventArgs : EventArgs
    {
        public ReportingLoadingEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading
        {
            get;
            private set;
        }
    }

    public class ReportingCallbackEventArgs : EventArgs
    {
        public ReportingCallbackEventArgs(string value, object[] args, string functionName)
        {
            Value = value;
            Arguments = args;
            FunctionName = functionName;
        }

        public string Value
        {
            get;
            private set;
        }

        public object[] Arguments
        {
            get;
            private set;
        }

        public string FunctionName
        {
            get;
            set;
        }
    }
}
