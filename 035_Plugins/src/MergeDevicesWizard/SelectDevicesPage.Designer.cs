namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeDevicesWizard
{
	using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;

	partial class SelectDevicesPage
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_title;
		private PlantViewSelector m_PlantViewSelector;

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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_title = new System.Windows.Forms.Label();
			this.m_PlantViewSelector = new PlantViewSelector();
			this.SuspendLayout();
			// 
			// m_title
			// 
			this.m_title.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_title.AutoSize = true;
			this.m_title.Location = new System.Drawing.Point(12, 9);
			this.m_title.Name = "m_title";
			this.m_title.Size = new System.Drawing.Size(133, 13);
			this.m_title.TabIndex = 1;
			this.m_title.Text = "Please select two devices.";
			// 
			// m_PlantViewSelector
			// 
			this.m_PlantViewSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_PlantViewSelector.AutoScroll = true;
			this.m_PlantViewSelector.AutoScrollMinSize = new System.Drawing.Size(600, 300);
			this.m_PlantViewSelector.IsChecksumValid = true;
			this.m_PlantViewSelector.Location = new System.Drawing.Point(0, 28);
			this.m_PlantViewSelector.Name = "m_PlantViewSelector";
			this.m_PlantViewSelector.Size = new System.Drawing.Size(650, 392);
			this.m_PlantViewSelector.TabIndex = 2;
			// 
			// SelectDevicesPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_PlantViewSelector);
			this.Controls.Add(this.m_title);
			this.Name = "SelectDevicesPage";
			this.Size = new System.Drawing.Size(650, 420);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
