namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp {
    partial class ChartSetUpPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartSetUpPage));
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.m_Explorer = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.m_host = new System.Windows.Forms.Panel();
            this.m_backgroundPanel = new Infragistics.Win.Misc.UltraPanel();
            this.m_greyLine = new Infragistics.Win.Misc.UltraPanel();
            this.m_cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.m_pageHostGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.m_okButton = new Infragistics.Win.Misc.UltraButton();
            this.m_helpButton = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_Explorer)).BeginInit();
            this.m_backgroundPanel.ClientArea.SuspendLayout();
            this.m_backgroundPanel.SuspendLayout();
            this.m_greyLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pageHostGroupBox)).BeginInit();
            this.m_pageHostGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Explorer
            // 
            resources.ApplyResources(this.m_Explorer, "m_Explorer");
            appearance4.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.m_Explorer.Appearance = appearance4;
            this.m_Explorer.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            this.m_Explorer.GroupSettings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            this.m_Explorer.GroupSettings.NavigationAllowHide = Infragistics.Win.DefaultableBoolean.False;
            this.m_Explorer.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.SmallImagesWithText;
            appearance6.BackColor = System.Drawing.Color.White;
            appearance6.BackColor2 = System.Drawing.Color.FromArgb(182, 214, 255);
            appearance6.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance6.BorderColor = System.Drawing.Color.DarkBlue;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.m_Explorer.ItemSettings.AppearancesLarge.CheckedAppearance = appearance6;
            appearance5.BackColor = System.Drawing.Color.White;
            appearance5.BackColor2 = System.Drawing.Color.FromArgb(182, 214, 255);
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance5.BorderColor = System.Drawing.Color.DarkBlue;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.m_Explorer.ItemSettings.AppearancesLarge.HotTrackAppearance = appearance5;
            this.m_Explorer.Name = "m_Explorer";
            this.m_Explorer.NavigationAllowGroupReorder = false;
            this.m_Explorer.ShowDefaultContextMenu = false;
            this.m_Explorer.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.VisualStudio2005Toolbox;
            this.m_Explorer.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2007;
            this.m_Explorer.ActiveItemChanged += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangedEventHandler(this.OnExplorerActiveItemChanged);
            // 
            // m_host
            // 
            resources.ApplyResources(this.m_host, "m_host");
            this.m_host.Name = "m_host";
            // 
            // m_backgroundPanel
            // 
            appearance7.BackColor = System.Drawing.Color.White;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlLight;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.m_backgroundPanel.Appearance = appearance7;
            // 
            // m_backgroundPanel.ClientArea
            // 
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_greyLine);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_cancelButton);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_pageHostGroupBox);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_okButton);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_Explorer);
            this.m_backgroundPanel.ClientArea.Controls.Add(this.m_helpButton);
            resources.ApplyResources(this.m_backgroundPanel, "m_backgroundPanel");
            this.m_backgroundPanel.Name = "m_backgroundPanel";
            // 
            // m_greyLine
            // 
            resources.ApplyResources(this.m_greyLine, "m_greyLine");
            appearance8.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(appearance8.FontData, "appearance8.FontData");
            resources.ApplyResources(appearance8, "appearance8");
            appearance8.ForceApplyResources = "FontData|";
            this.m_greyLine.Appearance = appearance8;
            this.m_greyLine.Name = "m_greyLine";
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            appearance3.Image = resources.GetObject("appearance3.Image");
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.m_cancelButton.Appearance = appearance3;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // m_pageHostGroupBox
            // 
            resources.ApplyResources(this.m_pageHostGroupBox, "m_pageHostGroupBox");
            this.m_pageHostGroupBox.ContentPadding.Bottom = 7;
            this.m_pageHostGroupBox.Controls.Add(this.m_host);
            this.m_pageHostGroupBox.Name = "m_pageHostGroupBox";
            // 
            // m_okButton
            // 
            resources.ApplyResources(this.m_okButton, "m_okButton");
            appearance2.Image = resources.GetObject("appearance2.Image");
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.m_okButton.Appearance = appearance2;
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            appearance1.Image = resources.GetObject("appearance1.Image");
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.m_helpButton.Appearance = appearance1;
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // ChartSetUpPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_backgroundPanel);
            resources.ApplyResources(this, "$this");
            this.MaximumSize = new System.Drawing.Size(800, 500);
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "ChartSetUpPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_Explorer)).EndInit();
            this.m_backgroundPanel.ClientArea.ResumeLayout(false);
            this.m_backgroundPanel.ResumeLayout(false);
            this.m_greyLine.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pageHostGroupBox)).EndInit();
            this.m_pageHostGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar m_Explorer;
        private System.Windows.Forms.Panel m_host;
        private Infragistics.Win.Misc.UltraPanel m_backgroundPanel;
        private Infragistics.Win.Misc.UltraPanel m_greyLine;
        private Infragistics.Win.Misc.UltraButton m_cancelButton;
        private Infragistics.Win.Misc.UltraGroupBox m_pageHostGroupBox;
        private Infragistics.Win.Misc.UltraButton m_okButton;
        private Infragistics.Win.Misc.UltraButton m_helpButton;
    }
}
