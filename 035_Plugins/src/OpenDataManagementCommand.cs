using System;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin
{
	/// <summary>
	/// This command will open the plantview and add it to the DockingwindowService.
	/// </summary>
	internal class OpenDataManagementCommand : SimpleCommand, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OpenDataManagementCommand"/> class.
		/// </summary>
		/// <param name="pluginHost">The plugin host.</param>
		public OpenDataManagementCommand(IPluginHost pluginHost)
		{
			m_pluginHost = pluginHost;
		}

		/// <summary>
		/// The GC itself uses Dispose(false) to close/exit the class.
		/// </summary>
		~OpenDataManagementCommand()
		{
			Dispose(false);
		}

		/// <summary>See <see cref="Command.Execute"/>.</summary>
		public override void Execute()
		{
			if (m_dockWindow != null)
			{
				m_dockWindow.BringToFront();
				return;
			}

			m_dataManagementWindow = new DataManagementWindow(m_pluginHost);
			m_dataManagementWindow.RequestClose += HandleRequestClose;

            m_dockWindow = m_pluginHost.WindowManager.AddDockWindowAtFirstPosition(
                Resources.Str_PlantView,
                m_dataManagementWindow,
                DockWindowStyles.FillDockWindow,
			    Properties.Resources.branch);

			m_dockWindow.DockPaneClosed += HandleRequestClose;
		}

		/// <summary>
		/// Handles the request close event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void HandleRequestClose(object sender, EventArgs args)
		{
			m_dockWindow.DockPaneClosed -= HandleRequestClose;
			m_dockWindow.Destroy();
			m_dockWindow = null;
		}

		#region IDisposable Members

		/// <summary>See <see cref="System.IDisposable.Dispose"/></summary>
		public void Dispose()
		{
			// Use Dispose(true) to clean the heap!
			Dispose(true);
			// This Object can be removed from the finalizer queue!!
			System.GC.SuppressFinalize(this);
		}

		/// <summary>See <see cref="System.IDisposable.Dispose"/></summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_dataManagementWindow != null && !m_dataManagementWindow.IsDisposed)
				{
					m_dataManagementWindow.Dispose();
				}
			}
		}
		#endregion

		/// <summary>
		/// The docking window on which the plantview info is displayed
		/// </summary>
		private DockingWindow m_dockWindow;

		/// <summary>
		/// The user interface that is drawn on the window.
		/// </summary>
		private DataManagementWindow m_dataManagementWindow;
		/// <summary>
		/// The windows manager for eg. opening windows.
		/// </summary>
		private readonly IPluginHost m_pluginHost;

	}
}
