using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard
{
	/// <summary>
	/// Select Configurations Page
	/// </summary>
	internal class SelectConfigurationsPage : UserControl, IWizardPage
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="wizardState">The wizard state.</param>
		public SelectConfigurationsPage(MergeConfigurationsWizardState wizardState)
		{
			// Set Wizard state
			_wizardState = wizardState;
		
			var plantViewSelectorInfo = new PlantViewSelectorInfo(PlantNodeType.Configuration, Resources.Str_GroupBoxSelectedConfigurations) {
				BelongToSameParent = true,
                ShowConfigurationAsChild = true,
                MinimumAmount = 2
			};
			plantViewSelectorInfo.InitialNodes.Add(wizardState.SelectedNode);

			InitializeComponent();
			m_PlantViewSelector.Initialize(plantViewSelectorInfo);
		
			// Translate
			m_info.Text = Resources.Str_SelectConfigurationsInfo;
		}

		/// <summary>
		/// Gets the tool bar items.
		/// </summary>
		/// <value>The tool bar items.</value>
		public IToolBarItemCollection ToolBarItems { get { return _toolbarItems; } }

		/// <summary>
		/// This function is called from the WizardForm before showing the page.
		/// Use this to initialize controls, based upon settings on preceding pages.
		/// </summary>
		/// <remarks>If goForward is false, the next page will be shown after this function.</remarks>
		/// <param name="defaultButtons">The available default buttons.</param>
		/// <param name="goForward">The direction from which the page is entered.</param>
		public void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
		{
			if (goForward)
			{
				m_PlantViewSelector.Init(_wizardState.TopologyService, _wizardState.DatabaseService, _wizardState.AccessControlService, _wizardState.AuditTrailService, _wizardState.OptionService, _wizardState.DeviceAccessService);
				m_PlantViewSelector.NodeSelectionChanged += OnNodeSelectionChanged;
			}

			m_PlantViewSelector.ChangePageState();
		}

		/// <summary>
		/// This function is called from the WizardForm before leaving the page.
		/// Use this to save settings and terminate/get rid of anything that isn't needed any longer.
		/// </summary>
		public void Deactivate()
		{
			// Nothing to do here
		}

		/// <summary>See <see cref="IWizardPage"/>.</summary>
		public string HeaderString { get { return Resources.Str_SelectConfigurations; } }

		/// <summary>See <see cref="IWizardPage"/>.</summary>
		public UserControl Page { get { return this; } }

		/// <summary>See <see cref="IWizardPage"/>.</summary>
		public bool IsValid
		{
			get
			{
				// Save selected files to wizard state
				_wizardState.SelectedConfigurations.Clear();

				foreach (var item in m_PlantViewSelector.SelectedNodes)
				{
					var selectedNode = (SelectedNodeBinding) item;
					_wizardState.SelectedConfigurations.Add(selectedNode.Configuration);
				}

				_wizardState.SelectedDevice = ((SelectedNodeBinding) m_PlantViewSelector.SelectedNodes[0]).Device;

				return true;
			}
		}

		/// <summary>See <see cref="IWizardPage"/>.</summary>
		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		/// <summary>
		/// Called when the node selection changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.PageStateChangedEventArgs"/> instance containing the event data.</param>
		private void OnNodeSelectionChanged(object sender, PageStateChangedEventArgs e)
		{
			if (PageStateChanged != null)
			{
				PageStateChanged(this, new PageStateChangedEventArgs(e.AllowNext));
			}
		}

		
		#region IDisposable Member
		/// <summary>See <see cref="Control.Dispose(bool)"/>.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();    
				}          
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		
		private System.Windows.Forms.Label m_info;
		private System.ComponentModel.IContainer components;
		PlantViewSelector m_PlantViewSelector;
		
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_info = new System.Windows.Forms.Label();
			this.m_PlantViewSelector = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantViewSelector();
			this.SuspendLayout();
			// 
			// m_info
			// 
			this.m_info.AutoSize = true;
			this.m_info.Location = new System.Drawing.Point(17, 12);
			this.m_info.Name = "m_info";
			this.m_info.Size = new System.Drawing.Size(303, 13);
			this.m_info.TabIndex = 6;
			this.m_info.Text = "Please select at least two configurations from the same device.";
			// 
			// m_PlantViewSelector
			// 
			this.m_PlantViewSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.m_PlantViewSelector.AutoScroll = true;
			this.m_PlantViewSelector.AutoScrollMinSize = new System.Drawing.Size(600, 300);
			this.m_PlantViewSelector.IsChecksumValid = true;
			this.m_PlantViewSelector.Location = new System.Drawing.Point(0, 38);
			this.m_PlantViewSelector.Name = "m_PlantViewSelector";
			this.m_PlantViewSelector.Size = new System.Drawing.Size(597, 359);
			this.m_PlantViewSelector.TabIndex = 7;
			// 
			// SelectConfigurationsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(600, 400);
			this.Controls.Add(this.m_PlantViewSelector);
			this.Controls.Add(this.m_info);
			this.Name = "SelectConfigurationsPage";
			this.Size = new System.Drawing.Size(600, 400);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// This is the holy list of buttons that this page lists on the wizard.
		/// </summary>
		private readonly IToolBarItemCollection _toolbarItems = new ToolBarItemCollection();

		/// <summary>
		/// The Wizard State
		/// </summary>
		private readonly MergeConfigurationsWizardState _wizardState;
	}
}
