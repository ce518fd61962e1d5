using System.ComponentModel;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
    /// <summary>
    /// A working page to display the progress of the change template activity.
    /// </summary>
    internal class WorkingPageWindow : WorkingPageBase
    {
        // Required designer variable.
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkingPageWindow"/> class.
        /// </summary>
        /// <param name="activity">Activity to report the progress to</param>
        public WorkingPageWindow(IActivity activity)
            : base(activity)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Determines the header string.
        /// </summary>
        /// <returns>Header text</returns>
        protected override string GetHeaderString()
        {
            return Resources.Str_TemplateManagementStep4;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
