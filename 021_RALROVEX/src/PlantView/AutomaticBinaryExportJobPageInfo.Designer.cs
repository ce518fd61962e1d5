#region

using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;

#endregion

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    internal class AutomaticBinaryExportJobPageInfo : AutomaticPageInfoBase, ISettingsPageInfo, IDisposable
    {
        #region variables(s)

        private AutomaticBinaryExportJobControlWithFileSelection m_control;

        #endregion

        #region constructor(s)

        public AutomaticBinaryExportJobPageInfo(IAccessControlService accessControlService,
                                                IAuditTrailService auditTrailService,
                                                IDatabaseService databaseService,
                                                IOptionService optionService,
                                                IDevice device)
            : base( accessControlService, auditTrailService, databaseService, device )
        {
            OptionService = optionService;
        }

        #endregion

        #region properties

        public IOptionService OptionService
        {
            get;
            private set;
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
                m_control = new AutomaticBinaryExportJobControlWithFileSelection( AccessControlService,
                                                                                  AuditTrailService, DatabaseService,
                                                                                  OptionService, Device );
            }

            return m_control;
        }

        public void OnOK()
        {
            if( m_control == null )
            {
                return;
            }

            m_control.Save();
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
                return Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrAutomaticBinJobsText;
            }
        }

        public void OnHelp()
        {
            Help.OnlineHelp.OpenHelp( null, Help.OnlineHelpKey.DeviceInfoAutomaticBinaryExportTaks );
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
