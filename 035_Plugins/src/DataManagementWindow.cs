using System;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin
{
	/// <summary>
	/// View which shows the plant nodes and offers the merge wizards.
	/// </summary>
	public partial class DataManagementWindow : UserControl
	{
		/// <summary>
		/// Internal reference on plug-in host.
		/// </summary>
		private readonly IPluginHost m_pluginHost;

		/// <summary>
		/// A reference to the access control service.
		/// </summary>
		private readonly IAccessControlService m_accessControlService;

		/// <summary>
		/// Instance of command to show up the merge of devices wizard.
		/// </summary>
		private ShowMergeDevicesWizardCommand m_showMergeDevicesWizardCommand;

		/// <summary>
		/// Instance of command to show up the merging of configurations wizard.
		/// </summary>
		private ShowMergeConfigurationsWizardCommand m_showMergeConfigurationsWizardCommand;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="pluginHost">The plug-in host</param>
		/// <exception cref="ArgumentNullException">Thrown if pluginHost is null</exception>
		public DataManagementWindow(IPluginHost pluginHost)
		{
			if (pluginHost == null)
			{
				throw new ArgumentNullException("pluginHost");
			}

			m_pluginHost = pluginHost;
			m_accessControlService = pluginHost.AccessControlService;

			InitializeComponent();

			HelpRequested += OnHelpRequested;

			// initialize the plantView ctrl
			m_plantView.Init(pluginHost.Services.DatabaseService, pluginHost.Services.TopologyService, pluginHost.Services.AccessControlService, pluginHost.Services.AuditTrailService,
							  pluginHost.Services.OptionService, pluginHost.Services.DeviceAccessService,
							  DeviceType.Invalid, true, true, true);

			// show the title of the plantView ctrl
			m_plantView.ShowTitle(Properties.Resources.branch, Resources.Str_PlantView);

			// Register event handler in plantview ctrl
			m_plantView.MergeDevicesHandler += HandleMergeDevices;
			m_plantView.MergeConfigurationsHandler += HandleMergeConfigurations;
			m_plantView.Progress += OnProgress;
		}

		/// <summary>
		/// Raised when the window wants to get closed.
		/// </summary>
		public event EventHandler<EventArgs> RequestClose;

		/// <summary>
		/// Opens the merge devices wizard form.
		/// </summary>
		/// <param name="sender">Source object.</param>
		/// <param name="e">Event args.</param>
		private void HandleMergeDevices(object sender, EventArgs e)
		{
			var selectedNode = m_plantView.SelectedNode;

			// if wizard instance has been created before and is still valid -> bring to front and return
			if (m_showMergeDevicesWizardCommand != null && m_showMergeDevicesWizardCommand.IsWizardValid())
			{
				m_showMergeDevicesWizardCommand.BringWizardToFront();
				return;
			}

			// check if permission is set
			bool allowed = m_accessControlService.RequestFdaPermission(PermissionType.MergeDevices);
			if (allowed)
			{
				m_showMergeDevicesWizardCommand = new ShowMergeDevicesWizardCommand(m_pluginHost, selectedNode);
				m_showMergeDevicesWizardCommand.Execute();
			}
		}

		/// <summary>
		/// Opens the merge configurations wizard form.
		/// </summary>
		/// <param name="sender">Source object.</param>
		/// <param name="e">Event args.</param>
		private void HandleMergeConfigurations(object sender, EventArgs e)
		{
			// if wizard instance has been created before and is still valid -> bring to front and return
			if (m_showMergeConfigurationsWizardCommand != null && m_showMergeConfigurationsWizardCommand.IsWizardValid())
			{
				m_showMergeConfigurationsWizardCommand.BringWizardToFront();
				return;
			}

			// check if permission is set
			bool allowed = m_accessControlService.RequestFdaPermission(PermissionType.MergeConfigurations);
			if (allowed)
			{
				m_showMergeConfigurationsWizardCommand = new ShowMergeConfigurationsWizardCommand(m_pluginHost, m_plantView.SelectedNode);
				m_showMergeConfigurationsWizardCommand.Execute();
			}
		}


        /// <summary>
        /// Opens the online help if available. Otherwise, an error message will be shown.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.DataManagementWindow);
            hlpevent.Handled = true;
        }


		/// <summary>
		/// Forwards click event to RequestClose.
		/// </summary>
		/// <param name="sender">Source object.</param>
		/// <param name="e">Event args.</param>
		private void OnCloseButtonClick(object sender, EventArgs e)
		{
			RequestClose.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Forwards a progress event originated by a running activity.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnProgress(object sender, ProgressEventArgs e)
		{
			m_pluginHost.WindowManager.SendProgress(e);
		}

	}
}
