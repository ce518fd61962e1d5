/*
 * Wraps an IPrinterSettings and exposes its print content switches as properties. Each setter
 * changes the wrapped settings only when the value differs. It then writes an audit trail event
 * naming the switch and its new value, but only if user administration and FDA 21 CFR Part 11 are
 * both switched on and an audit trail service is given. With no wrapped settings, every getter
 * gives false and every setter does nothing.
 */
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    /// <summary>
    /// The print content choices of a printer or PDF setting. While FDA 21 CFR Part 11 is switched on,
    /// each change is written to the audit trail and the audit trail is printed.
    /// </summary>
    public class FdaPrinterSettings
    {
        private readonly FdaPrinterSettingsType _type;
        private readonly IPrinterSettings _settings;
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;

        public FdaPrinterSettings(FdaPrinterSettingsType type, IPrinterSettings settings, IAccessControlService accessControlService, IAuditTrailService auditTrailService, IDatabaseService databaseService)
        {
            _type = type;
            _settings = settings;
            _accessControlService = accessControlService;
            _auditTrailService = auditTrailService;
        }

        /// <summary>
        /// True only when an access control service is given, it has user administration settings,
        /// and both Enabled and Fda21Enabled are set; this is read again on each call.
        /// </summary>
        private bool IsFdaEnabled
        {
            get
            {
                var userSettings = _accessControlService != null ? _accessControlService.UserAdministrationSettings : null;
                return userSettings != null && userSettings.Enabled && userSettings.Fda21Enabled;
            }
        }

        public bool PrintChart
        {
            get { return _settings != null && _settings.PrintChart; }
            // Every setter uses the same guard: an unchanged value is not written and not logged,
            // so the audit trail only records real changes.
            set { if (_settings != null && _settings.PrintChart != value) { _settings.PrintChart = value; OnChanged("PrintChart", value); } }
        }

        public bool PrintValues
        {
            get { return _settings != null && _settings.PrintValues; }
            set { if (_settings != null && _settings.PrintValues != value) { _settings.PrintValues = value; OnChanged("PrintValues", value); } }
        }

        public bool PrintEvents
        {
            get { return _settings != null && _settings.PrintEvents; }
            set { if (_settings != null && _settings.PrintEvents != value) { _settings.PrintEvents = value; OnChanged("PrintEvents", value); } }
        }

        public bool PrintReports
        {
            get { return _settings != null && _settings.PrintReports; }
            set { if (_settings != null && _settings.PrintReports != value) { _settings.PrintReports = value; OnChanged("PrintReports", value); } }
        }

        public bool PrintProgramLogbook
        {
            get { return _settings != null && _settings.PrintProgramLogbook; }
            set { if (_settings != null && _settings.PrintProgramLogbook != value) { _settings.PrintProgramLogbook = value; OnChanged("PrintProgramLogbook", value); } }
        }

        public bool PrintAuditTrail
        {
            get { return _settings != null && _settings.PrintAuditTrail; }
            set { if (_settings != null && _settings.PrintAuditTrail != value) { _settings.PrintAuditTrail = value; OnChanged("PrintAuditTrail", value); } }
        }

        /// <summary>
        /// Brings the settings into the FDA state: the audit trail is printed.
        /// </summary>
        public void InitializeSettings()
        {
            if (IsFdaEnabled)
            {
                // Goes through the setter, so turning the audit trail printout on here is itself
                // logged; if it is already on, nothing happens.
                PrintAuditTrail = true;
            }
        }

        private void OnChanged(string name, bool value)
        {
            if (IsFdaEnabled && _auditTrailService != null)
            {
                // PDF export settings and printer settings are logged under different event types.
                // The text is the name and the value, for example "PrintChart: True".
                var eventType = _type == FdaPrinterSettingsType.PdfExport ? AuditTrailEventType.PdfOutputSettingChanged : AuditTrailEventType.PrinterOutputSettingChanged;
                _auditTrailService.CreateAuditTrailEvent(eventType, name + ": " + value);
            }
        }
    }
}
