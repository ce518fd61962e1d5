/*
 * Adds an import entry to the host's data-management task pane and rebuilds it whenever the
 * signed-in user changes. Initialize stores the host, subscribes to the access control service's
 * UserChanged event, and then runs the handler once. The handler moves itself onto the window
 * manager's UI thread and removes the existing entry and its group. It re-adds the entry only when
 * the current user has ImportData permission. The added item's Tag holds a ShowImportCommand bound
 * to the host.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.Import;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Plugin.Import
{
    /// <summary>
    /// Import Plugin.
    /// </summary>
    public class ImportPlugin : IPlugin
    {
        /// <summary>
        /// The same key is used to test for, add and remove the item, so adding and removing must
        /// agree on it.
        /// </summary>
        private const string ImportTaskPaneItemKey = "DataManagement.ImportData";
        /// <summary>
        /// Holds the last item added; removal takes the item from the group by key and does not
        /// clear this field.
        /// </summary>
        private UltraExplorerBarItem m_taskPaneItem;
        private IPluginHost m_host;
        private IAccessControlService m_accessControlService;

        /// <summary>
        /// Gets the identifier of the plugin.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier
        {
            get { return "Jalvirio.Fdm.Plugin.Import"; }
        }

        /// <summary>
        /// Gets the name of the plugin.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return "Import data"; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return "Import data"; }
        }

        /// <summary>
        /// Gets the version of the plugin.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version
        {
            get { return "0.1.0.6"; }
        }

        /// <summary>
        /// Gets the vendor.
        /// </summary>
        /// <value>
        /// The vendor.
        /// </value>
        public string Vendor
        {
            get { return "Northwind Instruments GmbH+Co. KG"; }
        }

        /// <summary>
        /// Initializes the Plugin.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <exception cref="System.ArgumentNullException">host</exception>
        public void Initialize(IPluginHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            m_host = host;
            m_accessControlService = m_host.AccessControlService;
            m_accessControlService.UserChanged += OnAccessControlServiceUserChanged;

            // Applies the current user's permission right away, so the entry is correct before any
            // UserChanged event is raised.
            OnAccessControlServiceUserChanged(this, EventArgs.Empty);
        }

        private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
        {
            // UserChanged may arrive off the UI thread, so the same handler is re-invoked on the
            // invoke object's thread and this call returns without touching the task pane.
            if (m_host.WindowManager.InvokeObject.InvokeRequired)
            {
                m_host.WindowManager.InvokeObject.Invoke((MethodInvoker)(() => OnAccessControlServiceUserChanged(sender, e)), null);
                return;
            }
            // Removing first means a user who has lost the permission also loses the entry.
            // Together with the Exists check when adding, this leaves at most one import item.
            RemoveTaskpaneEntries();

            var isPermitted = m_accessControlService.IsAllowed(PermissionType.ImportData);
            if (isPermitted)
            {
                AddTaskPaneEntries();
            }
        }

        private void AddTaskPaneEntries()
        {
            var navBarGroup = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);

            // Skips adding when an item with this key is already present, so no duplicate key is
            // added to the group.
            if (!navBarGroup.Items.Exists(ImportTaskPaneItemKey))
            {
                m_taskPaneItem = navBarGroup.Items.Add(ImportTaskPaneItemKey, Resources.Str_Import);
                m_taskPaneItem.Settings.AppearancesSmall.Appearance.Image = Properties.Resources.Import;
                m_taskPaneItem.Settings.AllowDragCopy = ItemDragStyle.None;
                m_taskPaneItem.Settings.AllowDragMove = ItemDragStyle.None;
                // The command travels with the item in Tag and is created with the same plugin
                // host.
                m_taskPaneItem.Tag = new ShowImportCommand(m_host);
            }
        }

        private void RemoveTaskpaneEntries()
        {
            // If the group does not exist there is nothing to remove.
            if (!m_host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.DataManagement))
            {
                return;
            }

            var navBarGroup = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);
            if (navBarGroup.Items.Exists(ImportTaskPaneItemKey))
            {
                var item = navBarGroup.Items[ImportTaskPaneItemKey];
                navBarGroup.Items.Remove(item);
            }
            // This removes the whole DataManagement group, not only the import item.
            // AddTaskPaneEntries then gets the group again from GetTaskPaneGroup.
            m_host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.DataManagement);
        }
    }
}
