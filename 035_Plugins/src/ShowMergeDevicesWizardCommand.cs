using System;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin
{
	/// <summary>
	/// A command to start the merge devices wizard.
	/// </summary>
	internal class ShowMergeDevicesWizardCommand : SimpleCommand, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ShowMergeDevicesWizardCommand"/> class.
		/// </summary>
		/// <param name="pluginHost">The plugin host.</param>
		/// <param name="selectedDeviceNode">The selected device node.</param>
		public ShowMergeDevicesWizardCommand(IPluginHost pluginHost, IPlantNode selectedDeviceNode)
		{
			// Set PluginHost
			m_pluginHost = pluginHost;

      // Set selected Device Node
			m_selectedDeviceNode = selectedDeviceNode;
		}

		/// <summary>See <see cref="Jalvirio.Fdm.Common.SharedUserInterfaces.Commands.Command.Execute"/>.</summary>
		public override void Execute()
		{
			CreateWindow();
		}

		/// <summary>
		/// Bring the wizard to front
		/// </summary>
		public void BringWizardToFront()
		{
			if (m_dockingWindow != null)
			{
				m_dockingWindow.BringToFront();
			}
		}

		/// <summary>
		/// Checks if window is open
		/// </summary>
		/// <returns>Is true if window is open</returns>
		public bool IsWizardValid()
		{
			return (m_dockingWindow != null);
		}

		#region private functions

		/// <summary>
		/// Creates the window.
		/// </summary>
		private void CreateWindow()
		{
			// Create the Wizard Engine
			var mergeDevicesWizardEngine = new MergeDevicesWizard.MergeDevicesWizardEngine(
				m_pluginHost.Services,
				m_selectedDeviceNode);

			// Create the Wizard Host
			m_wizardHost = new WizardHost(mergeDevicesWizardEngine);

            m_dockingWindow = m_pluginHost.WindowManager.AddDockWindow(
				Resources.Str_MergeDevicesWizard,
				m_wizardHost,
                DockWindowStyles.AllowScrollableControls,
				Properties.Resources.mergeDevices);

			// Connect Event
			m_wizardHost.RequestClose += HandleRequestClose;
			m_dockingWindow.DockPaneClosed += HandleRequestClose;
		}

		/// <summary>
		/// Handles the request close event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void HandleRequestClose(object sender, EventArgs e)
		{
			// Disconnect Event
			m_wizardHost.RequestClose -= HandleRequestClose;
			m_dockingWindow.DockPaneClosed -= HandleRequestClose;

			// Close Window
			m_dockingWindow.Destroy();
			m_dockingWindow = null;
		}

		#endregion private functions

		#region IDisposable Members

		/// <summary>See <see cref="System.IDisposable.Dispose"/></summary>
		public void Dispose()
		{
			// Use Dispose(true) to clean the heap!
			Dispose(true);
			// This Object can be removed from the finalizer queue!!
			GC.SuppressFinalize(this);
		}

		/// <summary>See <see cref="System.IDisposable.Dispose"/></summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_wizardHost != null && !m_wizardHost.IsDisposed)
				{
					m_wizardHost.Dispose();
				}
			}
		}

		#endregion

		/// <summary>
		/// Use the Wizardwindow!
		/// </summary>
		private WizardHost m_wizardHost;

		/// <summary>
		/// The window in which the user interface resides.
		/// </summary>
		private DockingWindow m_dockingWindow;
		
		/// <summary>
		/// Plugin Host
		/// </summary>
		private readonly IPluginHost m_pluginHost;

    /// <summary>
    /// The selected Device Node
    /// </summary>
    private IPlantNode m_selectedDeviceNode;
	}
}
