using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>
    /// Host used to display the set up wizard page.
    /// </summary>
    public class SetUpHost : Form
    {
        private readonly ISetUpPageInfo m_host;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="userCommentState">Used to configure user comment page</param>
        public SetUpHost(IUserCommentState userCommentState)
        {
            InitializeComponent();

            var host = new AddUserCommentPage(userCommentState);
            host.CloseWindow += CloseWindowEventHandler;

            m_host = host;
            Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_AddComment;

            m_host.LoadSetUp();
            m_MainPanel.Controls.Add(m_host.Page);
            m_MainPanel.Size = m_host.Page.Size;
            m_host.Page.Dock = DockStyle.Fill;
            MinimumSize = new Size(m_host.Page.MinimumSize.Width + 16, m_host.Page.MinimumSize.Height + 38);
            MaximumSize = new Size(m_host.Page.MaximumSize.Width + 16, m_host.Page.MaximumSize.Height + 38);
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="chartSetUpState">Used to configure chart setup page</param>
        /// <param name="visuWizardState">The overall visualization state</param>
        /// <param name="channelSetUpStates">Channel setup states</param>
        /// <param name="liveViewType">Type of live view. NULL if not a live view.</param>
        public SetUpHost(Jalvirio.Fdm.Common.Interfaces.TemplateService.IChartSetUpState chartSetUpState, VisuWizardState visuWizardState, IDictionary<string, Jalvirio.Fdm.Common.Interfaces.TemplateService.IChannelSetUpState> channelSetUpStates, Jalvirio.Fdm.Common.Interfaces.TemplateService.LiveViewType? liveViewType)
        {
            InitializeComponent();

            var host = new ChartSetUpPage(chartSetUpState, visuWizardState, channelSetUpStates, liveViewType);
            host.CloseWindow += CloseWindowEventHandler;

            m_host = host;
            Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ChartSetting;

            m_host.LoadSetUp();
            m_MainPanel.Controls.Add(m_host.Page);
            m_MainPanel.Size = m_host.Page.Size;
            m_host.Page.Dock = DockStyle.Fill;
            MinimumSize = new Size(m_host.Page.MinimumSize.Width + 16, m_host.Page.MinimumSize.Height + 38);
            MaximumSize = new Size(m_host.Page.MaximumSize.Width + 16, m_host.Page.MaximumSize.Height + 38);
        }

        private void CloseWindowEventHandler(object sender, EventArgs args)
        {
            Close();
            DialogResult = DialogResult.OK;
        }

        #region Properties

        /// <summary>
        /// Sets and gets the text for the <see cref="Form.Text"/> page title.
        /// </summary>
        /// <value>Background text for the page.</value>
        public sealed override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Sets and gets the max size of the page.
        /// </summary>
        /// <value>The page's maximum size as a <see cref="Size"/> object.</value>
        public sealed override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                base.MaximumSize = value;
            }
        }

        /// <summary>
        /// Sets and gets the minimum size of the page.
        /// </summary>
        /// <value>The page's minimum size as a <see cref="Size"/> object.</value>
        public sealed override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
            }
        }

        #endregion

        #region MS generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_MainPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // m_MainPanel
            // 
            this.m_MainPanel.Location = new System.Drawing.Point(0, 0);
            this.m_MainPanel.Name = "m_MainPanel";
            this.m_MainPanel.Size = new System.Drawing.Size(200, 100);
            this.m_MainPanel.TabIndex = 0;
            // 
            // SetUpHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.m_MainPanel);
            this.Name = "SetUpHost";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        private Panel m_MainPanel;

        #endregion

   }
}
