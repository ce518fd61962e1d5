namespace Jalvirio.Fdm.Plugin.DataManagementPlugin
{
	using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;

	partial class DataManagementWindow
	{
		private System.ComponentModel.IContainer components = null;
		private PlantView m_plantView;
		private Infragistics.Win.Misc.UltraButton m_closeButton;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				if (m_showMergeConfigurationsWizardCommand != null)
				{
					m_showMergeConfigurationsWizardCommand.Dispose();
				}
				if (m_showMergeDevicesWizardCommand != null)
				{
					m_showMergeDevicesWizardCommand.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataManagementWindow));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			this.m_plantView = new PlantView();
			this.m_closeButton = new Infragistics.Win.Misc.UltraButton();
			this.SuspendLayout();
			// 
			// m_plantView
			// 
			resources.ApplyResources(this.m_plantView, "m_plantView");
			this.m_plantView.BackColor = System.Drawing.SystemColors.Window;
			this.m_plantView.Name = "m_plantView";
			this.m_plantView.TimeColumnsVisible = true;
			// 
			// m_closeButton
			// 
			resources.ApplyResources(this.m_closeButton, "m_closeButton");
			appearance1.Image = global::Jalvirio.Fdm.Plugin.DataManagementPlugin.Properties.Resources.cancel;
			resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
			resources.ApplyResources(appearance1, "appearance1");
			appearance1.ForceApplyResources = "FontData|";
			this.m_closeButton.Appearance = appearance1;
			this.m_closeButton.Name = "m_closeButton";
			this.m_closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
			// 
			// DataManagementWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.m_closeButton);
			this.Controls.Add(this.m_plantView);
			this.Name = "DataManagementWindow";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
