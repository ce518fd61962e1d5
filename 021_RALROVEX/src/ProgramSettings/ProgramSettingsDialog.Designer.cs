namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
	partial class ProgramSettingsDialog
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCode("Visual Studio Designer", "2008")]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgramSettingsDialog));
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			this.ultraButton1 = new Infragistics.Win.Misc.UltraButton();
			this.m_CancelBtn = new Infragistics.Win.Misc.UltraButton();
			this.m_OKBtn = new Infragistics.Win.Misc.UltraButton();
			this.m_backgroundPanel = new Infragistics.Win.Misc.UltraPanel();
			this.m_greyLine = new Infragistics.Win.Misc.UltraPanel();
			this.m_pageHostGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
			this.m_PageHost = new System.Windows.Forms.Panel();
			this.m_Explorer = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
			this.m_backgroundPanel.ClientArea.SuspendLayout();
			this.m_backgroundPanel.SuspendLayout();
			this.m_greyLine.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_pageHostGroupBox)).BeginInit();
			this.m_pageHostGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_Explorer)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraButton1
			// 
			resources.ApplyResources(this.ultraButton1, "ultraButton1");
			appearance12.Image = resources.GetObject("appearance12.Image");
			resources.ApplyResources(appearance12.FontData, "appearance12.FontData");
			resources.ApplyResources(appearance12, "appearance12");
			appearance12.ForceApplyResources = "FontData|";
			this.ultraButton1.Appearance = appearance12;
			this.ultraButton1.Name = "ultraButton1";
			this.ultraButton1.Click += new System.EventHandler(this.OnHelpButtonClick);
			// 
			// m_CancelBtn
			// 
			resources.ApplyResources(this.m_CancelBtn, "m_CancelBtn");
			appearance13.Image = resources.GetObject("appearance13.Image");
			resources.ApplyResources(appearance13.FontData, "appearance13.FontData");
			resources.ApplyResources(appearance13, "appearance13");
			appearance13.ForceApplyResources = "FontData|";
			this.m_CancelBtn.Appearance = appearance13;
			this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelBtn.Name = "m_CancelBtn";
			this.m_CancelBtn.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// m_OKBtn
			// 
			resources.ApplyResources(this.m_OKBtn, "m_OKBtn");
			appearance14.Image = resources.GetObject("appearance14.Image");
			resources.ApplyResources(appearance14.FontData, "appearance14.FontData");
			resources.ApplyResources(appearance14, "appearance14");
			appearance14.ForceApplyResources = "FontData|";
			this.m_OKBtn.Appearance = appearance14;
			this.m_OKBtn.Name = "m_OKBtn";
			this.m_OKBtn.Click += new System.EventHandler(this.OnOkButtonClick);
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
			this.m_backgroundPanel.ClientArea.Controls.Add(this.ultraButton1);
			this.m_backgroundPanel.ClientArea.Controls.Add(this.m_greyLine);
			this.m_backgroundPanel.ClientArea.Controls.Add(this.m_CancelBtn);
			this.m_backgroundPanel.ClientArea.Controls.Add(this.m_OKBtn);
			this.m_backgroundPanel.ClientArea.Controls.Add(this.m_pageHostGroupBox);
			this.m_backgroundPanel.ClientArea.Controls.Add(this.m_Explorer);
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
			// m_pageHostGroupBox
			// 
			resources.ApplyResources(this.m_pageHostGroupBox, "m_pageHostGroupBox");
			this.m_pageHostGroupBox.ContentPadding.Bottom = 7;
			this.m_pageHostGroupBox.Controls.Add(this.m_PageHost);
			this.m_pageHostGroupBox.Name = "m_pageHostGroupBox";
			// 
			// m_PageHost
			// 
			resources.ApplyResources(this.m_PageHost, "m_PageHost");
			this.m_PageHost.Name = "m_PageHost";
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
			this.m_Explorer.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.LargeImagesWithText;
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
			this.m_Explorer.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Toolbox;
			this.m_Explorer.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.WindowsVista;
			this.m_Explorer.ActiveItemChanging += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangingEventHandler(this.OnExplorerActiveItemChanging);
			this.m_Explorer.ActiveItemChanged += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangedEventHandler(this.OnExplorerActiveItemChanged);
			// 
			// ProgramSettingsDialog
			// 
			this.AcceptButton = this.m_OKBtn;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.m_CancelBtn;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_backgroundPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgramSettingsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnProgramSettingsDialogLoad);
			this.m_backgroundPanel.ClientArea.ResumeLayout(false);
			this.m_backgroundPanel.ResumeLayout(false);
			this.m_greyLine.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_pageHostGroupBox)).EndInit();
			this.m_pageHostGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_Explorer)).EndInit();
			this.ResumeLayout(false);
		}

		private Infragistics.Win.Misc.UltraButton m_CancelBtn;
		private Infragistics.Win.Misc.UltraButton m_OKBtn;
		private Infragistics.Win.Misc.UltraButton ultraButton1;
		private Infragistics.Win.Misc.UltraPanel m_backgroundPanel;
		private Infragistics.Win.Misc.UltraPanel m_greyLine;
		private Infragistics.Win.Misc.UltraGroupBox m_pageHostGroupBox;
		private System.Windows.Forms.Panel m_PageHost;
		private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar m_Explorer;
	}
}
