using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Reflection;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Represents a license container.
    /// </summary>
    public class LicenseContainer : ILicenseContainer
    {
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseContainer"/> class.
        /// </summary>
        /// <param name="softwareId">The software id.</param>
        public LicenseContainer(string softwareId)
        {
            SoftwareId = softwareId.ToUpperInvariant();
            DatabaseId = -1;
            Feature = LicenseFeature.FdmInvalid;
            HostName = string.Empty;
            DataIntegrity = DataIntegrityType.Invalid;
        }

        /// <summary>
        /// Gets or sets the database id.
        /// </summary>
        /// <value>The database id.</value>
        public long DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the data integrity.
        /// </summary>
        /// <value>The data integrity.</value>
        public DataIntegrityType DataIntegrity
        { 
            get;
            set;
        }

        /// <summary>
        /// Gets the software id.
        /// </summary>
        /// <value>The software id.</value>
        public string SoftwareId { get; private set; }

        /// <summary>
        /// Gets or sets the name of the host.
        /// </summary>
        /// <value>The name of the host.</value>
        public string HostName { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public long Quantity { get; set; }

        /// <summary>
        /// Gets or sets the reporting quantity.
        /// </summary>
        /// <value>The reporting quantity.</value>
        public long ReportingQuantity { get; set; }

        /// <summary>
        /// Gets or sets the last updated.
        /// </summary>
        /// <value>The last updated.</value>
        public DateTime LastUpdated { get; set; }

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
        /// Gets or sets the binary data.
        /// </summary>
        /// <value>The binary data.</value>
        public byte[] BinaryData
        {
            get
            {
                var licenseContainerBinaryData = new LicenseContainerBinaryData
                {
                    Feature = Feature,
                    LicenseName = LicenseName,
                    SerialNumber = SerialNumber,
                    Licensee = Licensee,
                    FinancialSoftwareType = FinancialSoftwareType,
                    SoftwareUserClass = SoftwareUserClass,
                    UsageRights = UsageRights,
                    SoftwareUsagePeriod = SoftwareUsagePeriod,
                    UsagePeriodEnd = UsagePeriodEnd
                };

                try
                {
                    var binaryFormatter = new BinaryFormatter();

                    using (var memoryStream = new MemoryStream())
                    {
                        binaryFormatter.Serialize(memoryStream, licenseContainerBinaryData);

                        return memoryStream.GetBuffer();
                    }
                }
                catch (SerializationException serializationException)
                {
                    _logger.Error(serializationException);

                    return new byte[0];
                }
                catch (SecurityException securityException)
                {
                    _logger.Error(securityException);

                    return new byte[0];
                }
            }

            set
            {
                if (value == null || value.Length == 0)
                {
                    return;
                }

                var updateLicenseContainer = new Action<LicenseContainerBinaryData>(licenseContainerBinaryData =>
                    {
                        Feature = licenseContainerBinaryData.Feature;
                        LicenseName = licenseContainerBinaryData.LicenseName;
                        SerialNumber = licenseContainerBinaryData.SerialNumber;
                        Licensee = licenseContainerBinaryData.Licensee;
                        FinancialSoftwareType = licenseContainerBinaryData.FinancialSoftwareType;
                        SoftwareUserClass = licenseContainerBinaryData.SoftwareUserClass;
                        UsageRights = licenseContainerBinaryData.UsageRights;
                        SoftwareUsagePeriod = licenseContainerBinaryData.SoftwareUsagePeriod;
                        UsagePeriodEnd = licenseContainerBinaryData.UsagePeriodEnd;
                    });
                BinaryFormatter binaryFormatter = null;
                try
                {
                    binaryFormatter = new BinaryFormatter
                    {
                        Binder = new BinaryDataSerializationBinder(),
                        AssemblyFormat = FormatterAssemblyStyle.Simple
                    };

                    using (var memoryStream = new MemoryStream(value))
                    {
                        var licenseContainerBinaryData = (LicenseContainerBinaryData)binaryFormatter.Deserialize(memoryStream);
                        updateLicenseContainer(licenseContainerBinaryData);
                    }

                }
                catch (SerializationException serializationException)
                {
                    _logger.Error(serializationException);
                }
                catch (SecurityException securityException)
                {
                    _logger.Error(securityException);
                }
                catch (FormatException formatException)
                {
                    _logger.Error(formatException);
                }
            }
        }

        #region Nested Types
        
        /// <summary>
        /// Represents a binary data serialization binder.
        /// </summary>
        private class BinaryDataSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Bind to type method.
            /// </summary>
            /// <param name="assemblyName">Name of the assembly.</param>
            /// <param name="typeName">Name of the type.</param>
            /// <returns><see cref="Type"/></returns>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName != typeof(LicenseContainerBinaryData).FullName &&
                    typeName != typeof(LicenseFeature).FullName)
                {
                    throw new SerializationException(
                        string.Format(CultureInfo.InvariantCulture, "Unexpected type '{0}' in license data.", typeName));
                }

                var assemblyExecution = Assembly.GetExecutingAssembly();
                var version = assemblyExecution.GetName().Version;
                var assemblyName2 = string.Format(CultureInfo.InvariantCulture, "Version={0}", version);
                var start2 = assemblyName.IndexOf("Version");
                var end2 = assemblyName.IndexOf(",", start2);
                assemblyName = assemblyName.Remove(start2, end2 - start2);
                var startingIndex = assemblyName.IndexOf(",");
                assemblyName = assemblyName.Insert(startingIndex + 2, assemblyName2);
                var type = Type.GetType(
                    string.Format(CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));

                return type;
            }
        }

        #endregion
    }
}
