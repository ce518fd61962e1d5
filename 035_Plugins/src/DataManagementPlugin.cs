using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin
{
	/// <summary>
	/// Implementation of the <see cref="IPlugin" />.
	/// </summary>
	public class DataManagementPlugin : IPlugin
	{
		#region Class members

		private const string PlantViewTaskPaneItemKey = "DataManagement.DataManagement";

		private UltraExplorerBarItem m_taskPaneItem;
		private IPluginHost m_host = null;
		private IAccessControlService m_accessControlService;

		#endregion

		#region Creation and Cleanup

		/// <summary>
		/// Ctor.
		/// </summary>
		public DataManagementPlugin()
		{
			// let's load all assemblies in the background
			ThreadPool.QueueUserWorkItem(s => LoadAllAssemblies());
		}

		#endregion

		#region Implementation of IPlugin

		/// <summary>
		/// Unique identifier of the plugin.
		/// </summary>
		public string Identifier
		{
			get
			{
				return "Jalvirio.Fdm.Plugin.DataManagementPlugin";
			}
		}

		/// <summary>
		/// Name of the plugin.
		/// </summary>
		public string Name
		{
			get
			{
				return "Data management view";
			}
		}

		/// <summary>
		/// Describes the plugin shortly.
		/// </summary>
		public string Description
		{
			get
			{
				return "Provides a data management view";
			}
		}

		/// <summary>
		/// Version number of the plug-in.
		/// </summary>
		public string Version
		{
			get
			{
				return "0.1.0.6";
			}
		}

		/// <summary>
		/// Provider of the plugin.
		/// </summary>
		public string Vendor
		{
			get
			{
				return "Contoso Field Systems GmbH";
			}
		}

		/// <summary>
		/// The plug-in host forwards its instance on initialization.
		/// </summary>
		/// <param name="host">The plug-in host.</param>
		/// <exception cref="ArgumentNullException">Thrown if given instance is null.</exception>
		public void Initialize(IPluginHost host)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}

			m_host = host;

			m_accessControlService = m_host.AccessControlService;
			m_accessControlService.UserChanged += new EventHandler<EventArgs>(OnAccessControlServiceUserChanged);
			OnAccessControlServiceUserChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Helpers

		private void LoadAllAssemblies()
		{
			// get current assembly
			Assembly current = Assembly.GetExecutingAssembly();
			// loop through references
			foreach (AssemblyName reference in current.GetReferencedAssemblies())
			{
				try
				{
					Assembly.Load(reference.FullName);
				}
				catch (Exception)
				{
					// ignore it!
				}
			}
		}

		private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
		{
			// we have to wait until the main windows is completely created - force back to main thread as soon as possible
			if (m_host.WindowManager.InvokeObject.InvokeRequired)
			{
				m_host.WindowManager.InvokeObject.Invoke(new MethodInvoker(() => OnAccessControlServiceUserChanged(sender, e)), null);
				return;
			}

			// remove all entries since they're required no more
			RemoveTaskpaneEntries();
			m_host.WindowManager.OpenDataManagementRequest -= OnOpenDataManagementRequest;

			// add pane view if user has sufficient permissions
			bool allowed = m_accessControlService.IsAllowed(PermissionType.DataManagementView);
			if (allowed)
			{
				AddTaskPaneEntries();
			}
		}

		private void AddTaskPaneEntries()
		{
			var parent = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);
			if (!parent.Items.Exists(PlantViewTaskPaneItemKey))
			{
				m_taskPaneItem = parent.Items.Add(PlantViewTaskPaneItemKey, Resources.Str_PlantView);
				m_taskPaneItem.Settings.AppearancesSmall.Appearance.Image = Properties.Resources.branch;
				m_taskPaneItem.Settings.AllowDragCopy = ItemDragStyle.None;
				m_taskPaneItem.Settings.AllowDragMove = ItemDragStyle.None;

				// assign command to Tag
				m_taskPaneItem.Tag = new OpenDataManagementCommand(m_host);
			}

			// subscribe to open plant window event
			m_host.WindowManager.OpenDataManagementRequest += OnOpenDataManagementRequest;
		}

		private void RemoveTaskpaneEntries()
		{
			// if tasks group does not exist -> commit
			if (!m_host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.DataManagement))
			{
				return;
			}

			// remove all (own) items
			var items = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);
			if (items.Items.Exists(PlantViewTaskPaneItemKey))
			{
				var item = items.Items[PlantViewTaskPaneItemKey];
				items.Items.Remove(item);
			}

			// remove tasks group from task pane when empty
			m_host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.DataManagement);
		}

		private void OnOpenDataManagementRequest(object sender, EventArgs e)
		{
			var command = new OpenDataManagementCommand(m_host);
			command.Execute();
		}

		#endregion
	}
}
