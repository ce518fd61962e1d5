using System;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin
{
	internal class ShowMergeConfigurationsWizardCommand : SimpleCommand, IDisposable
	{
		#region Class members

		private WizardHost m_wizardHost;
		private DockingWindow m_dockingWindow;
		private readonly IPluginHost m_pluginHost;
		private readonly IPlantNode m_selectedConfigNode;

		#endregion

		#region Creation and Cleanup

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="pluginHost">The plug-in host.</param>
		/// <param name="selectedConfigNode">The currently selected Node</param>
		public ShowMergeConfigurationsWizardCommand(IPluginHost pluginHost, IPlantNode selectedConfigNode)
		{
			m_pluginHost = pluginHost;
			m_selectedConfigNode = selectedConfigNode;
		}

		#endregion

		#region Implementation of \"abstract\" members and methods

		/// <summary>
		/// Executes the command.
		/// </summary>
		public override void Execute()
		{
			CreateWindow();
		}

		/// <summary>
		/// Bring the wizard window to front.
		/// </summary>
		public void BringWizardToFront()
		{
			if (m_dockingWindow != null)
			{
				m_dockingWindow.BringToFront();
			}
		}

		/// <summary>
		/// Checks if the wizard is still open or not.
		/// </summary>
		/// <returns>True, if wizard window is still open.</returns>
		public bool IsWizardValid()
		{
			return m_dockingWindow != null;
		}

		#endregion

		#region Helpers

		private void CreateWindow()
		{
			m_wizardHost = new WizardHost(new MergeConfigurationsWizardEngine(m_pluginHost.Services, m_selectedConfigNode));

			m_dockingWindow = m_pluginHost.WindowManager.AddDockWindow(Resources.Str_MergeConfigurations,
																	   m_wizardHost,
																	   DockWindowStyles.Dockable,
																	   Properties.Resources.mergeDevices);

			m_wizardHost.RequestClose += HandleRequestClose;
			m_dockingWindow.DockPaneClosed += HandleRequestClose;
		}

		private void HandleRequestClose(object sender, EventArgs e)
		{
			m_wizardHost.RequestClose -= HandleRequestClose;
			m_dockingWindow.DockPaneClosed -= HandleRequestClose;

			m_dockingWindow.Destroy();
			m_dockingWindow = null;
		}

		# endregion

		#region Implementation of IDisposable

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && m_wizardHost != null && !m_wizardHost.IsDisposed)
			{
				m_wizardHost.Dispose();
			}
		}

		#endregion
	}
}
