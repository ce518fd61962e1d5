namespace Jalvirio.Fdm.Plugin.AuditTrail
{
    using System;
    using System.Windows.Forms;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.SharedUserInterfaces;
    using Jalvirio.Fdm.Common.Resources.AuditTrail;
    using Infragistics.Win.UltraWinToolbars;

    /// <summary>
    /// Implements the Plugin to show the Audit Trail log.
    /// </summary>
    public class AuditTrailPlugin : IPlugin
    {
        private const string AuditTrailEntryKey = "AuditTrail";
        private IPluginHost m_host;
        private IAccessControlService m_accessControlService;

        /// <summary>
        /// A read-only string containing the unique identifier of the plugin
        /// </summary>
        public string Identifier
        {
            get { return "Jalvirio.Fdm.Plugin.AuditTrail"; }
        }

        /// <summary>
        /// Gets a read-only string containing the name of the plugin
        /// </summary>
        public string Name
        {
            get { return "Audit trail plugin"; }
        }

        /// <summary>
        /// Gets a read-only string containing the long description of the plugin
        /// </summary>
        public string Description
        {
            get { return "Shows the audit trail log."; }
        }

        /// <summary>
        /// Gets a read-only string containing the version of the plugin
        /// </summary>
        public string Version
        {
            get { return "0.1.0.6"; }
        }

        /// <summary>
        /// Gets a read-only string containing the vendor of the plugin
        /// </summary>
        public string Vendor
        {
            get { return "Landezo+Dradalio GmbH+Co. KG"; }
        }

        /// <summary>
        /// Is called after plugin installation or after enabling the plugin.
        /// </summary>
        /// <param name="host">A reference to the host object (FieldCare / DeviceCare)</param>
        public void Initialize(IPluginHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            m_host = host;
            m_accessControlService = m_host.AccessControlService;

            m_accessControlService.UserChanged += OnAccessControlServiceUserChanged;
            OnAccessControlServiceUserChanged(this, EventArgs.Empty);
        }

        private void OnAccessControlServiceUserChanged(object sender, EventArgs e)
        {
            if (m_host.WindowManager.InvokeObject.InvokeRequired)
            {
                m_host.WindowManager.InvokeObject.Invoke(new MethodInvoker(() => OnAccessControlServiceUserChanged(sender, e)), null);

                return;
            }

            RemoveTaskpaneEntries();
            var currentUserHasPermission = m_accessControlService.IsAllowed(PermissionType.ViewSoftwareLog);

            if (currentUserHasPermission)
            {
                AddMenuEntries();
            }
        }

        private void AddMenuEntries()
        {
            if (!m_host.ToolbarsManager.Tools.Exists(AuditTrailEntryKey))
            {
                ////Create a new toolbar button for the AuditTrail which we can add to the Ultra Toolbar
                string auditTrailToolEntry = Resources.Str_AuditTrailMenuEntry;
                ButtonTool auditTrailToolbarButton = new ButtonTool(AuditTrailEntryKey);
                auditTrailToolbarButton.SharedProps.Caption = auditTrailToolEntry;
                auditTrailToolbarButton.SharedProps.AppearancesSmall.Appearance.Image = Properties.Resources.history2small;

                m_host.ToolbarsManager.Tools.Add(auditTrailToolbarButton);

                //Add the same button in the Extras Menu
                m_host.ExtrasMenu.Tools.Add(auditTrailToolbarButton);

                //Add Menu entries (toolbar, context menues etc.)
                new OpenAuditTrailWindowCommand(m_host, auditTrailToolbarButton);
            }
        }

        private void RemoveTaskpaneEntries()
        {
            if (m_host.ToolbarsManager.Tools.Exists(AuditTrailEntryKey))
            {
                m_host.ToolbarsManager.Tools.Remove(m_host.ToolbarsManager.Tools[AuditTrailEntryKey]);
            }

            if (m_host.ExtrasMenu.Tools.Exists(AuditTrailEntryKey))
            {
                m_host.ExtrasMenu.Tools.Remove(m_host.ExtrasMenu.Tools[AuditTrailEntryKey]);
            }
        }
    }
}
