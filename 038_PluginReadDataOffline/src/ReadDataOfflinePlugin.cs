/*
 * Shows or hides a mass-storage read-out entry in the host's read-out task pane, depending on
 * whether the current user holds the offline-data permission. Construction queues a background
 * load of the referenced assemblies. Initialize stores the host and its access control service,
 * subscribes to user changes and runs the handler once. The handler moves to the UI thread,
 * removes the entry and group, then adds the entry back only when permitted. Initialize must run
 * before any user-change event, since the handler reads both stored fields.
 */
using System;
using System.Diagnostics.Contracts;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Infragistics.Win.UltraWinExplorerBar;
using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline
{
    /// <summary>
    /// Offline plugin.
    /// </summary>
    public class ReadDataOfflinePlugin : IPlugin
    {
        #region Constants

        /// <summary>
        /// The same key is used to check for, add and look up the task pane item, so adding and
        /// removing always target one entry.
        /// </summary>
        private const string ItemKey = "ReadOutData.MassStorage";

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadDataOfflinePlugin"/> class.
        /// </summary>
        public ReadDataOfflinePlugin()
        {
            // Runs on a thread pool thread, so the constructor returns without waiting for the
            // assemblies to load.
            ThreadPool.QueueUserWorkItem(s => LoadAllAssemblies());
        }
        #endregion

        #region IPlugIn Implementation

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier
        {
            get { return "Jalvirio.Fdm.Application.Plugin.ReadDataOffline"; }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return "Read Data Offline"; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return "Reads data from a file on a USB stick, SD card etc."; }
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version
        {
            get { return "0.1.0.6"; }
        }

        /// <summary>
        /// Gets the vendor.
        /// </summary>
        /// <value>The vendor.</value>
        public string Vendor
        {
            get { return "Example Instruments Ltd."; }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <exception cref="ArgumentNullException">host</exception>
        public void Initialize(IPluginHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            // Both fields are set before the handler is first called below, because it reads them.
            m_host = host;
            m_accessControlService = host.Services.AccessControlService;

            // From now on every user change rebuilds the entry for the new user's permissions.
            m_accessControlService.UserChanged += OnAccessControlServiceUserChanged;
            // The first call is made here so the pane matches the user who is current at
            // initialization, not only later changes.
            OnAccessControlServiceUserChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        private void LoadAllAssemblies()
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            AssemblyName[] references = currentAssembly.GetReferencedAssemblies();
            foreach (AssemblyName assemblyName in references)
            {
                try
                {
                    // A reference that fails to load is ignored, so the remaining references are
                    // still tried and the background thread does not fault.
                    Assembly.Load(assemblyName.FullName);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="IAccessControlService.UserChanged"/> event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
        {
            // The event may arrive on a non-UI thread; the call is repeated through the window
            // manager's invoke object with the same arguments, and the return stops the off-thread
            // pass from touching the pane.
            if (m_host.WindowManager.InvokeObject.InvokeRequired)
            {
                m_host.WindowManager.InvokeObject.Invoke(new MethodInvoker(() => OnAccessControlServiceUserChanged(sender, e)), null);
                return;
            }

            // Removing first means a user who loses the permission loses the entry, and a
            // permitted user gets it added fresh.
            RemoveTaskpaneEntries();

            bool accessable = m_accessControlService.IsAllowed(PermissionType.FdmDataOffline);

            if (accessable)
            {
                AddTaskPaneEntries();
            }
        }

        /// <summary>
        /// Adds the entries in the taskpane.
        /// </summary>
        private void AddTaskPaneEntries()
        {
            UltraExplorerBarGroup group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut);
            // The existence check stops a second item with the same key from being added.
            if (!group.Items.Exists(ItemKey))
            {
                UltraExplorerBarItem item = group.Items.Add(ItemKey, DataManagementResources.Str_MassStorage);
                item.Settings.AppearancesSmall.Appearance.Image = Resources.readdata;
                item.Settings.AllowDragCopy = ItemDragStyle.None;
                item.Settings.AllowDragMove = ItemDragStyle.None;
                // The tag carries the command bound to this host for the entry.
                item.Tag = new ShowReadFromMassStorageCommand(m_host);
            }
        }

        /// <summary>
        /// Removes the taskpane entries.
        /// </summary>
        private void RemoveTaskpaneEntries()
        {
            // Nothing to remove when the group does not exist.
            if (!m_host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.ReadOut))
            {
                return;
            }
            UltraExplorerBarGroup group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut);
            if (group.Items.Exists(ItemKey))
            {
                UltraExplorerBarItem item = group.Items[ItemKey];
                group.Items.Remove(item);
            }
            // The group itself is also removed, so a later add fetches it again through
            // GetTaskPaneGroup.
            m_host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.ReadOut);
        }

        #endregion

        #region Private Fields

        private IPluginHost m_host;
        private IAccessControlService m_accessControlService;

        #endregion
    }
}
