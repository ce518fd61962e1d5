#region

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

#endregion

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    internal class AutomaticDeleteJobPageInfo : AutomaticPageInfoBase, ISettingsPageInfo, IDisposable
    {
        #region variables(s)

        private AutomaticDeleteJobControl m_control;
        private UltraGridBagLayoutPanel m_parentPanel;

        #endregion

        #region constructor(s)

        public AutomaticDeleteJobPageInfo(IAccessControlService accessControlService,
                                          IAuditTrailService auditTrailService, IDatabaseService databaseService,
                                          IDevice device)
            : base( accessControlService, auditTrailService, databaseService, device )
        {
        }

        #endregion

        #region ISettingsPageInfo Members
        public bool ValidateSettings()
        {
            return m_control.IsValid;
        }

        public Control Initialize()
        {
            if( m_control == null )
            {
                m_control = new AutomaticDeleteJobControl
                {
                    Location = new Point( 6, 19 ),
                    AutoScroll = true,
                    AutoScrollMinSize = new Size( 0, 80 ),
                    Dock = DockStyle.Fill
                };
                m_control.Initialize( DatabaseService, Device );
                var hasLicense = IsAccessLicensed( typeof(AutomaticDeleteValuesJob), Device );
                m_control.SetModifyAccess( IsModifyAccessAllowed && hasLicense );
                m_control.SetStartStopAccess( IsStartStopAccessAllowed && hasLicense );

                UltraGroupBox groupBox = new UltraGroupBox
                {
                    Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrDeleteGroupBox,
                    Location = new Point( 0, 0 )
                };
                groupBox.Controls.Add( m_control );

                m_parentPanel = new UltraGridBagLayoutPanel()
                {
                    Size = new Size( 603, 260 ),
                    Location = new Point( 0, 0 ),
                    AutoScroll = true,
                    Dock = DockStyle.Fill
                };

                GridBagConstraint constraint = new GridBagConstraint()
                {
                    Fill = FillType.Both
                };
                constraint.Insets.Bottom = 5;
                constraint.Insets.Left = 5;
                constraint.Insets.Right = 5;
                constraint.Insets.Top = 5;
                constraint.OriginX = 0;
                constraint.OriginY = 0;
                constraint.WeightX = 100;
                constraint.WeightY = 100;

                m_parentPanel.Controls.Add( groupBox );
                m_parentPanel.SetGridBagConstraint( groupBox, constraint );

                if( !hasLicense )
                {
                    ShowUnsupportedDialog();
                }
            }

            return m_parentPanel;
        }

        public void OnOK()
        {
            if( m_control == null )
            {
                return;
            }

            if( SaveAutomaticJob( m_control.Job ) )
            {
                AuditTrailService.CreateAuditTrailEvent( AuditTrailEventType.AutomaticDeleteValuesUpdated );
            }
        }

        public void OnDialogClosed()
        {
            if( m_control != null )
            {
                m_control.Release();
            }
        }

        public string PageName
        {
            get
            {
                return Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrAutomaticDeleteJobsText;
            }
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp( null, OnlineHelpKey.DeviceInfoAutomaticDeleteTasks );
        }
        #endregion

        #region AutomaticPageInfoBase Members

        protected virtual void Dispose( bool disposing )
        {
            if( disposing && m_control != null && !m_control.IsDisposed )
            {
                m_control.Dispose();
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        #endregion
    }
}
