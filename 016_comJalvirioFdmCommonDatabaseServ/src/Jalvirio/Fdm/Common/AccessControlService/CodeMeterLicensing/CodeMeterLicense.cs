/*
 * Provides the FDM licence state from the CodeMeter licence for product code 1100, found once at
 * construction and again each time monitoring starts. StartLicenseMonitoring registers the licence
 * for this machine and user in the database's licence layer when a database is available, then
 * starts a one-minute timer. Each tick reloads the licences; if the licence disappeared or its
 * serial number changed, it stops monitoring, removes the registration and raises
 * LicenseViolationOccurred. Licence type, support information and properties are derived on demand
 * from the current licence object. The static helpers are also used by
 * LicenseContainerRefreshService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Com.Landezo.License;
using Com.Landezo.License.Dao;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Logging;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Logging;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.AccessControlService.CodeMeterLicensing
{
    /// <summary>
    /// FDM licensing through the CodeMeter licences that <see cref="LicenseUtil"/> finds.
    /// No licence found means <see cref="LicenseType.NoLicense"/>: nothing here grants one.
    /// </summary>
    public class CodeMeterLicense : ILicensing, ICodeMeterFileValidation
    {
        /// <summary>CodeMeter product code of FDM (the value of this build).</summary>
        internal const long FdmProductCode = 1100;

        private static readonly EventLogger logger = EventLogger.Instance;
        private static readonly TimeSpan MonitoringInterval = TimeSpan.FromMinutes(1);

        private readonly IDatabaseService _databaseService;
        private readonly LicenseUtil _licenseUtil;
        /// <summary>
        /// Licence in use; null makes every licence-dependent property empty or NoLicense.
        /// </summary>
        private ILicense _license;
        /// <summary>
        /// Non-null only while monitoring; StartLicenseMonitoring checks it to avoid starting a
        /// second timer.
        /// </summary>
        private Timer _monitoringTimer;
        /// <summary>
        /// True only after a successful database registration, so StopLicenseMonitoring removes
        /// only an entry this instance added.
        /// </summary>
        private bool _isRegistered;

        /// <summary>
        /// Creates the licensing; with a database service the licence in use is registered in the database while monitored.
        /// </summary>
        public CodeMeterLicense(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
            _licenseUtil = new LicenseUtil();
            // The licence is looked up once here; later CodeMeter changes are seen only when
            // monitoring starts or on a monitoring tick.
            _license = FindLicense(_licenseUtil);
        }

        public event EventHandler<LicenseViolationEventArgs> LicenseViolationOccurred;

        public event EventHandler<LicenseActivatedEventArgs> LicenseActivated;

        public LicenseType CurrentLicense
        {
            get { return GetLicenseType(_license); }
        }

        public int RemainingDaysForProfessionalDemoVersion
        {
            // Gives the days left only for an unexpired demo; any other type, including an expired
            // demo, gives 0.
            get { return CurrentLicense == LicenseType.ProfessionalDemoNotExpired ? _license.UsagePeriodRemainingDurationRoundDown : 0; }
        }

        public bool IsReportingAllowed
        {
            // Reporting is allowed when the licence's extended data holds a key named after
            // LicenseProperty.Reporting; its value is not read.
            get { return _license != null && _license.ExtendedProtectedData != null && _license.ExtendedProtectedData.ContainsKey(LicenseProperty.Reporting.ToString()); }
        }

        public ISupportFileGroup SupportInfo
        {
            get
            {
                var group = new SupportFileGroup("Licensing", 2);
                // One entry per LicenseProperty value, keyed by its name, plus the licence type;
                // without a licence, the licence-dependent entries are empty strings.
                foreach (LicenseProperty property in Enum.GetValues(typeof(LicenseProperty)))
                    group.Entries[property.ToString()] = GetProperty(property);
                group.Entries["LicenseType"] = CurrentLicense.ToString();
                return group;
            }
        }

        public string GetProperty(LicenseProperty property)
        {
            // Falls back to the executing assembly when there is no entry assembly, as when called
            // from unmanaged code.
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            Version version = assembly.GetName().Version;
            switch (property)
            {
                case LicenseProperty.ApplicationName:
                case LicenseProperty.Product:
                    return assembly.GetName().Name;
                case LicenseProperty.ApplicationVersion:
                case LicenseProperty.Version:
                    return version.ToString();
                case LicenseProperty.VersionShort:
                    return version.ToString(2);
                case LicenseProperty.Edition:
                    return CurrentLicense.ToString();
            }
            if (_license == null)
                return string.Empty;

            switch (property)
            {
                case LicenseProperty.LicenseSerialNumber:
                    return _license.SerialNumber.ToString(CultureInfo.InvariantCulture);
                case LicenseProperty.Licensee:
                    return _license.Text ?? string.Empty;
                case LicenseProperty.UsagePeriod:
                case LicenseProperty.ExpirationMessage:
                    // UsagePeriod and ExpirationMessage both give the end date in the current
                    // culture's short date format, or empty for a licence without an end.
                    return _license.UsagePeriodEnd.HasValue ? _license.UsagePeriodEnd.Value.ToString("d", CultureInfo.CurrentCulture) : string.Empty;
                default:
                    string value;
                    // Any other property is looked up by its enum name in the licence's extended
                    // data, and is empty when absent.
                    return _license.ExtendedProtectedData != null && _license.ExtendedProtectedData.TryGetValue(property.ToString(), out value) ? value : string.Empty;
            }
        }

        public LicenseErrorState StartLicenseMonitoring(bool isRestartAfterLogout)
        {
            // Reloading first lets a licence added since construction be found.
            _licenseUtil.ReloadLicenses();
            _license = FindLicense(_licenseUtil);
            // Without a licence nothing is registered and no timer starts.
            if (_license == null)
                return LicenseErrorState.NoLicense;

            var state = LicenseErrorState.NoError;
            // Without a database service, or with its layer unavailable, state stays NoError and
            // monitoring starts without a database entry.
            if (_databaseService != null && _databaseService.IsDatabaseLayerAvailable)
            {
                state = _databaseService.LicenseLayer.AddOrUpdateLicense(CreateContainer(_license), Product.FieldDataManager,
                    Environment.MachineName, Environment.UserName, DateTime.Now);
                // Successful is folded into NoError, so callers and the timer check below test a
                // single success value.
                if (state == LicenseErrorState.Successful)
                    state = LicenseErrorState.NoError;
                _isRegistered = state == LicenseErrorState.NoError;
            }
            // A repeated start reuses the running timer; the first tick comes one minute after the
            // start.
            if (state == LicenseErrorState.NoError && _monitoringTimer == null)
                _monitoringTimer = new Timer(OnMonitoring, null, MonitoringInterval, MonitoringInterval);
            return state;
        }

        public void StopLicenseMonitoring()
        {
            // Each step runs only when needed, so repeated calls, such as Dispose after a
            // violation has already stopped monitoring, do nothing more.
            if (_monitoringTimer != null)
            {
                _monitoringTimer.Dispose();
                _monitoringTimer = null;
            }
            if (_isRegistered)
            {
                _databaseService.LicenseLayer.RemoveLicense(Product.FieldDataManager, Environment.MachineName, Environment.UserName);
                _isRegistered = false;
            }
        }

        /// <summary>
        /// The CodeMeter settings file is valid when it is a readable XML document.
        /// </summary>
        public bool ValidateFile(Stream codeMeterSettingsStream)
        {
            try
            {
                // Only an XML parse failure counts as invalid; other exceptions, such as from
                // reading the stream, pass to the caller.
                new XmlDocument().Load(codeMeterSettingsStream);
                return true;
            }
            catch (XmlException e)
            {
                logger.Error(e, "CodeMeterLicense.ValidateFile");
                return false;
            }
        }

        public void Dispose()
        {
            StopLicenseMonitoring();
        }

        /// <summary>Gets the FDM licence of the CodeMeter containers, or null.</summary>
        internal static ILicense FindLicense(LicenseUtil licenseUtil)
        {
            return licenseUtil.GetLicense(FdmProductCode);
        }

        /// <summary>The licence type a licence names; none without a licence, expired demo after its period.</summary>
        internal static LicenseType GetLicenseType(ILicense license)
        {
            if (license == null)
                return LicenseType.NoLicense;

            LicenseType type;
            // The name is matched case-insensitively; IsDefined rejects numeric names that
            // TryParse would accept, e.g. "42" becomes Unknown.
            if (!Enum.TryParse(license.LicenseName, true, out type) || !Enum.IsDefined(typeof(LicenseType), type))
                type = LicenseType.Unknown;
            // An unexpired-demo licence whose period ended before now counts as expired; a demo
            // with no end date stays unexpired.
            if (type == LicenseType.ProfessionalDemoNotExpired && license.UsagePeriodEnd.HasValue && license.UsagePeriodEnd.Value < DateTime.Now)
                type = LicenseType.ProfessionalDemoExpired;
            return type;
        }

        /// <summary>The database entry of a licence container.</summary>
        internal static LicenseContainer CreateContainer(ILicense license)
        {
            // Feature maps Professional, unexpired demo and Essential; an expired demo or an
            // Unknown type becomes FdmInvalid. The container key and SerialNumber both hold the
            // invariant-culture serial number.
            LicenseType type = GetLicenseType(license);
            return new LicenseContainer(license.SerialNumber.ToString(CultureInfo.InvariantCulture))
            {
                HostName = Environment.MachineName,
                Quantity = license.LicenseQuantity,
                LastUpdated = DateTime.Now,
                Feature = type == LicenseType.Professional ? LicenseFeature.Professional
                        : type == LicenseType.ProfessionalDemoNotExpired ? LicenseFeature.ProfessionalDemo
                        : type == LicenseType.Essential ? LicenseFeature.Essential : LicenseFeature.FdmInvalid,
                LicenseName = license.LicenseName,
                SerialNumber = license.SerialNumber.ToString(CultureInfo.InvariantCulture),
                Licensee = license.Text,
                UsagePeriodEnd = license.UsagePeriodEnd
            };
        }

        private void OnMonitoring(object state)
        {
            _licenseUtil.ReloadLicenses();
            ILicense license = FindLicense(_licenseUtil);
            // The same serial number means the same licence, so nothing changes.
            if (license != null && license.SerialNumber == _license.SerialNumber)
                return;

            // A missing licence, or one with another serial number, ends monitoring, removes the
            // database registration and reports NoLicense or Invalid respectively; monitoring does
            // not restart by itself.
            _license = license;
            StopLicenseMonitoring();
            // Copying the handler keeps an unsubscribe between the null check and the call from
            // leading to a null call.
            var handler = LicenseViolationOccurred;
            if (handler != null)
                handler(this, new LicenseViolationEventArgs(license == null ? LicenseErrorState.NoLicense : LicenseErrorState.Invalid));
        }
    }
}
