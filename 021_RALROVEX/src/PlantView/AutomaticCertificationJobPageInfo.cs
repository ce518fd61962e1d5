/*
 * Builds and manages a settings page for editing an automatic certification export job on one
 * device, with modify and start/stop rights allowed only when the user has the base-class
 * permission and the device is licensed for that job type. Initialize creates the control tree
 * once and caches it. OnOK saves the control's job and logs an audit event only when the save
 * succeeds. OnDialogClosed releases the control and Dispose disposes it. ValidateSettings assumes
 * Initialize has already run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win.Layout;
using Infragistics.Win.Misc;
using AutomaticResources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    ///<summary>
    /// Checks if automatic job is valid for the selected device 
    /// Members:
    ///     - devices <see cref="Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice"/> for checking which jobs are valid
    /// </summary>
    internal class AutomaticCertificationJobPageInfo : AutomaticPageInfoBase, ISettingsPageInfo, IDisposable
    {
        /// <summary>
        /// Created lazily by Initialize and null until then, which is why OnOK and OnDialogClosed
        /// check for null first.
        /// </summary>
        private AutomaticCertificationJobControl m_control;
        private UltraGridBagLayoutPanel m_parentPanel;
        /// <summary>
        /// Used only to initialize the control; the other services come from the base class.
        /// </summary>
        private readonly ITopologyService _topologyService;

        public AutomaticCertificationJobPageInfo(IAccessControlService accessControlService, IAuditTrailService auditTrailService, IDatabaseService databaseService, ITopologyService topologyService, IDevice device)
            :base(accessControlService,auditTrailService,databaseService,device)
        {
            _topologyService = topologyService;
        }

        public bool ValidateSettings()
        {
            return m_control.IsValid;
        }

        public Control Initialize()
        {
            // Building only on the first call makes later calls return the same panel without
            // rebuilding it or showing the unsupported dialog again.
            if (m_control == null)
            {
                m_control = new AutomaticCertificationJobControl
                                { Location = new Point(6, 19), AutoScroll = true, AutoScrollMinSize = new Size(0,80), Dock = DockStyle.Fill};

                m_control.Initialize(DatabaseService, _topologyService, Device);
                // The license check is made against the AutomaticCertificationExportJob type for
                // this device. It is combined with each base-class right, so an unlicensed device
                // gets a control without modify or start/stop access even for a user who holds
                // those rights.
                var isAccessLicensed = IsAccessLicensed(typeof(AutomaticCertificationExportJob), Device);
                m_control.SetModifyAccess(IsModifyAccessAllowed && isAccessLicensed);
                m_control.SetStartStopAccess(IsStartStopAccessAllowed && isAccessLicensed);

                var binGroupBox = new UltraGroupBox { Text = AutomaticResources.StrAutomaticCertificationText, Location = new Point(0, 0)};
                binGroupBox.Controls.Add(m_control);

                m_parentPanel = new UltraGridBagLayoutPanel { Size = new Size(603, 260), Location = new Point(0, 0), AutoScroll = true, AutoScrollMinSize = new Size(0, 0), Dock = DockStyle.Fill};

                // One cell at origin 0,0 with weights of 100 in both directions and Fill Both, so
                // the group box stretches to fill the panel, inset 5 pixels on each side.
                var gbc = new GridBagConstraint { Fill = FillType.Both, Insets = { Bottom = 5, Left = 5, Right = 5, Top = 5 }, OriginX = 0, OriginY = 0, WeightX = 100, WeightY = 100 };
                m_parentPanel.Controls.Add(binGroupBox);
                m_parentPanel.SetGridBagConstraint(binGroupBox, gbc);

                // Sits inside the lazy block, so the dialog appears at most once per page
                // instance, after the panel is built.
                if (!isAccessLicensed)
                {
                    ShowUnsupportedDialog();
                }
            }

            return m_parentPanel;
        }

        public void OnOK()
        {
            if(m_control == null)
            {
                return;    
            }

            // The audit event is written only when SaveAutomaticJob returns true.
            if (SaveAutomaticJob(m_control.Job))
            {
                AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutomaticCertificationExportUpdated);
            }
        }

        public void OnDialogClosed()
        {
            if (m_control != null)
            {
                // Closing only releases the control; disposing it is left to Dispose.
                m_control.Release();
            }
        }

        public string PageName
        {
            get { return AutomaticResources.StrAutomaticCertificationExportJobsText; }
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp(null, OnlineHelpKey.DeviceInfoAutomaticReadoutTasks);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed check keeps repeated Dispose calls from disposing the control a
            // second time.
            if (disposing && m_control != null && !m_control.IsDisposed)
            {
                m_control.Dispose();
            }
        }

        #region Implementation of IDisposable

        ///<summary>
        /// Releases unmanaged and - optionally - managed resources
        ///</summary>
        ///<filterpriority>2</filterpriority>
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
