using System;
using System.Runtime.Serialization;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Represents license container binary data.
    /// </summary>
    [Serializable]
    public class LicenseContainerBinaryData : ISerializable
    {
        private const byte VERSION = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseContainerBinaryData "/> class.
        /// </summary>
        public LicenseContainerBinaryData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseContainerBinaryData"/> class.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected LicenseContainerBinaryData(SerializationInfo info, StreamingContext context)
        {
            Feature = (LicenseFeature)info.GetValue("Feature", typeof(LicenseFeature));
            LicenseName = info.GetString("LicenseName");
            SerialNumber = info.GetString("SerialNumber");
            Licensee = info.GetString("Licensee");
            FinancialSoftwareType = info.GetInt32("FinancialSoftwareType");
            SoftwareUserClass = info.GetInt32("SoftwareUserClass");
            UsageRights = info.GetInt32("UsageRights");
            SoftwareUsagePeriod = info.GetInt32("SoftwareUsagePeriod");
            UsagePeriodEnd = (DateTime?)info.GetValue("UsagePeriodEnd", typeof(DateTime?));
        }

        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        /// <value>The feature.</value>
        public LicenseFeature Feature { get; set; }

        /// <summary>
        /// Gets or sets the name of the license.
        /// </summary>
        /// <value>The name of the license.</value>
        public string LicenseName { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the licensee.
        /// </summary>
        /// <value>The licensee.</value>
        public string Licensee { get; set; }

        /// <summary>
        /// Gets or sets the type of the financial software.
        /// </summary>
        /// <value>The type of the financial software.</value>
        public int FinancialSoftwareType { get; set; }

        /// <summary>
        /// Gets or sets the software user class.
        /// </summary>
        /// <value>The software user class.</value>
        public int SoftwareUserClass { get; set; }

        /// <summary>
        /// Gets or sets the usage rights.
        /// </summary>
        /// <value>The usage rights.</value>
        public int UsageRights { get; set; }

        /// <summary>
        /// Gets or sets the software usage period.
        /// </summary>
        /// <value>The software usage period.</value>
        public int SoftwareUsagePeriod { get; set; }

        /// <summary>
        /// Gets or sets the usage end of the period.
        /// </summary>
        /// <value>The usage period end.</value>
        public DateTime? UsagePeriodEnd { get; set; }

        /// <summary>
        /// Get object data method.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FdmVersionNumber", VERSION);
            info.AddValue("Feature", Feature);
            info.AddValue("LicenseName", LicenseName);
            info.AddValue("SerialNumber", SerialNumber);
            info.AddValue("Licensee", Licensee);
            info.AddValue("FinancialSoftwareType", FinancialSoftwareType);
            info.AddValue("SoftwareUserClass", SoftwareUserClass);
            info.AddValue("UsageRights", UsageRights);
            info.AddValue("SoftwareUsagePeriod", SoftwareUsagePeriod);
            info.AddValue("UsagePeriodEnd", UsagePeriodEnd);
        }
    }
}
