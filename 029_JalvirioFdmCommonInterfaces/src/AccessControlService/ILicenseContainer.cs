using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  /// <summary>
  /// Container to store license information in a file.
  /// </summary>
  public interface ILicenseContainer : IBusinessEntity
  {
    /// <summary>
    /// Gets the software id.
    /// </summary>
    string SoftwareId { get; }

    /// <summary>
    /// Gets name of the host.
    /// </summary>
    /// <value>The name of the host.</value>
    string HostName { get; }

    /// <summary>
    /// Gets or sets the quantity.
    /// </summary>
    /// <value>The quantity.</value>
    long Quantity { get; set; }

    /// <summary>
    /// Gets or sets the number of remaining reporting licenses.
    /// </summary>
    long ReportingQuantity { get; set; }

    /// <summary>
    /// Gets or sets the license feature.
    /// </summary>
    /// <value>The license feature.</value>
    LicenseFeature Feature { get; set; }

    /// <summary>
    /// Gets or sets the timestamp of last license manipulation action.
    /// </summary>
    /// <value>The timestamp of last license manipulation action.</value>
    DateTime LastUpdated { get; set; }

    /// <summary>
    /// Gets the name of the license where the information were stored.
    /// </summary>
    /// <value>The name of the license.</value>
    string LicenseName { get; }

    /// <summary>
    /// Gets the name of the serial number.
    /// </summary>
    /// <value>The name of the serial number.</value>
    string SerialNumber { get; }

    /// <summary>
    /// Gets the name of the licensee.
    /// </summary>
    /// <value>The name of the licensee.</value>
    string Licensee { get; }

    /// <summary>
    /// = wefn (fnp) "SoftwareFinancialClass"
    /// { 'c' => "FDM", 'd' => "FDM Old Plus Support", 'e' => "FDM Old Maintenance/Upgrade"  }
    /// </summary>
    int FinancialSoftwareType { get; }

    /// <summary>
    /// = wefn (fnp) "SoftwareUserClass"
    /// { 'b' => "Half machine license", 'c' => "Single machine license",
    /// 'm' => "Multiuser", 'n' => "Netware"  }
    /// </summary>
    int SoftwareUserClass { get; }

    /// <summary>
    /// = wefn (fnp) "SoftwareUsageRights"
    /// { 'a' => "Administration", 'b' => "User", 'c' => "Administration & User",
    /// 'd' => "Reporting", 'e' => "Administration, User & Reporting" }
    /// </summary>
    int UsageRights { get; }

    /// <summary>
    /// = wefn (fnp) "SoftwareUsagePeriod"
    /// { 'a' => "Unlimited", 'v' => "Limited" }
    /// </summary>
    int SoftwareUsagePeriod { get; }

    /// <summary>
    /// = wefn (fnp) "DateOfSoftwareUsagePeriodEnd"
    /// </summary>
    DateTime? UsagePeriodEnd { get; set; }

    /// <summary>
    /// Gets the binary data of the license file.
    /// </summary>
    byte[] BinaryData { get; }
  }
}
