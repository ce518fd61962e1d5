using System;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Logging;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  /// <summary>
  /// Licensing interface
  /// </summary>
  public interface ILicensing : IDisposable
  {
    /// <summary>
    /// Occurs when [license violation].
    /// </summary>
    event EventHandler<LicenseViolationEventArgs> LicenseViolationOccurred;

    /// <summary>
    /// Called when license activated.
    /// </summary>
    event EventHandler<LicenseActivatedEventArgs> LicenseActivated;

    /// <summary>
    /// Current license type.
    /// </summary>
    LicenseType CurrentLicense { get; }

    /// <summary>
    /// Gets a value indicating remaining days of demo license.
    /// </summary>
    int RemainingDaysForProfessionalDemoVersion { get; }

    /// <summary>
    /// Reporting allowed.
    /// </summary>
    bool IsReportingAllowed { get; }

    /// <summary>
    /// Information about this FDM installation (licensing, checks, files, db, ...).
    /// </summary>
    ISupportFileGroup SupportInfo { get; }

    /// <summary>
    /// Gets the property for a license property type.
    /// </summary>
    /// <param name="property">LicenseProperty enum, identifying the property to be retrieved.</param>
    /// <returns>the corresponding property.</returns>
    string GetProperty(LicenseProperty property);

    /// <summary>
    /// Start monitoring the license data to determine possible tampering after the application started.
    /// </summary>
    /// <param name="isRestartAfterLogout">FDM is restarted after logout.</param>
    /// <returns>LicenseErrorState indicates if error occured while starting the licensing monitoring..</returns>
    LicenseErrorState StartLicenseMonitoring(bool isRestartAfterLogout);

    /// <summary>
    /// Stops monitoring the license data.
    /// </summary>
    void StopLicenseMonitoring();
  }
}
