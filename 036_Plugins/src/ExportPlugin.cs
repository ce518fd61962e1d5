/*
 * Adds an export entry to the host's data-management task-pane group and keeps it there only while
 * the current user holds the ExportData permission. Initialize stores the host, subscribes to the
 * access-control service's UserChanged event and runs the handler once. On each run the handler
 * removes the entry and the group, then adds the entry back if the user is allowed. Each added
 * item carries a ShowExportCommand in its Tag. The constructor preloads the referenced assemblies
 * on a thread-pool thread.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Jalvirio.Fdm.Plugin.Export.Properties;
using Str = Jalvirio.Fdm.Common.Resources.Export.Resources;
using Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Plugin.Export
{
   public class ExportPlugin : IPlugin
   {
       #region Members

        /// <summary>
        /// The same key is used to test for, add and remove the item, so the add and remove paths
        /// always refer to the same entry.
        /// </summary>
        private const string ExportTaskPaneItemKey = "DataManagement.ExportData";
        /// <summary>
        /// Assigned only when a new item is created; the same item is handed to the
        /// ShowExportCommand stored in its Tag.
        /// </summary>
        private UltraExplorerBarItem m_taskPaneItem;
        private IPluginHost m_host;
        private IAccessControlService m_accessControlService;

       #endregion

        #region Constructors
        public ExportPlugin()
        {
            // Loading runs on a thread-pool thread, so construction returns before the assemblies
            // are loaded.
            ThreadPool.QueueUserWorkItem(delegate {LoadAllAssemblies();});
        }
        #endregion

        #region IPlugin Member

        public string Identifier
        {
            get { return "Jalvirio.Fdm.Plugin.Export"; }
        }

        public string Name
        {
            get { return "Export data"; }
        }

        public string Description
        {
            get { return "Export data"; }
        }

        public string Version
        {
            get { return "0.1.0.6"; }
        }

        public string Vendor
        {
            get { return "Sample Instruments GmbH"; }
        }

        public void Initialize(IPluginHost host)
        {
            if (host == null)
            {
                // Checked before any field is set, so a failed call leaves the plugin without a
                // host and without a subscription.
                throw new ArgumentNullException("host");
            }
           
            m_host = host;
            m_accessControlService = m_host.AccessControlService;
            m_accessControlService.UserChanged += OnAccessControlServiceUserChanged;
            // Calling the handler directly applies the current user's permission immediately,
            // instead of waiting for the first UserChanged event.
            OnAccessControlServiceUserChanged(this, EventArgs.Empty);
        }

        #endregion

        private void LoadAllAssemblies()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (AssemblyName assemblyName in assembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(assemblyName.FullName);
                }
                catch (Exception)
                {
                    // ignore this Exception because we want the deployment to continue
                }
            }
        }

        private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
        {
            // When called off the thread that owns the controls, the handler re-invokes itself
            // through the host's invoke object and returns. The task-pane work below therefore
            // runs only on the UI thread.
            if (m_host.WindowManager.InvokeObject.InvokeRequired)
            {
                m_host.WindowManager.InvokeObject.Invoke((MethodInvoker)delegate { OnAccessControlServiceUserChanged(sender, e); }, null);
                return;
            }
            // Removing first means every run starts with no entry. A user without the permission
            // thus loses an item that was added for a previous user.
            RemoveTaskpaneEntries();
            bool isAllowed = m_accessControlService.IsAllowed(PermissionType.ExportData);
            if (isAllowed)
            {
                AddTaskPaneEntries();
            }
        }

        private void AddTaskPaneEntries()
        {
            UltraExplorerBarGroup group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);
            // The Exists check prevents adding a second item under the same key.
            if (!group.Items.Exists(ExportTaskPaneItemKey))
            {
                m_taskPaneItem = group.Items.Add(ExportTaskPaneItemKey, Str.Str_Export);
                m_taskPaneItem.Settings.AppearancesSmall.Appearance.Image = Resources.export;
                m_taskPaneItem.Settings.AllowDragCopy = ItemDragStyle.Enabled;
                m_taskPaneItem.Settings.AllowDragMove = ItemDragStyle.Enabled;
                m_taskPaneItem.Tag = new ShowExportCommand(m_host, m_taskPaneItem);
            }
        }

        private void RemoveTaskpaneEntries()
        {
            // If the group is absent there is nothing to remove.
            if (!m_host.WindowManager.ExistsTaskPaneGroup(TaskPaneGroup.DataManagement))
            {
                return;
            }
            UltraExplorerBarGroup group = m_host.WindowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);
            if (group.Items.Exists(ExportTaskPaneItemKey))
            {
               UltraExplorerBarItem item = group.Items[ExportTaskPaneItemKey];
               group.Items.Remove(item);
            }
            // The whole group is removed, not just the export item.
            m_host.WindowManager.RemoveTaskPaneGroup(TaskPaneGroup.DataManagement);
        }
   }
}
