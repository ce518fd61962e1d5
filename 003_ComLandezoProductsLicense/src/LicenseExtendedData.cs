/*
 * Turns a string dictionary of extended license data, keyed by fixed English labels, into typed
 * properties. Coded fields are parsed with int.Parse and mapped through the matching ById, so an
 * unknown id gives null and non-numeric text throws FormatException. Text fields are copied as is.
 * Keys absent from the dictionary leave their property null, except Tanks, which then becomes "0".
 */
using System;
using System.Collections.Generic;
using Com.Landezo.License.Dao;
using Com.Landezo.License.Properties;

namespace Com.Landezo.License {
	public class LicenseExtendedData {
		/// <summary>
		/// Lookups go through the dictionary's own key comparer, so with a default Dictionary these
		/// labels must match exactly, including case and spaces.
		/// </summary>
		private const string KEY_LICENSE_CLASS = "License Class";
		private const string KEY_USAGE_RIGHTS = "Usage Rights";
		private const string KEY_USAGE_PERIOD = "Software Usage Period";
		private const string KEY_USER_CLASS = "Software User Class";
		private const string KEY_FINANCIAL_SOFTWARETYPE = "Financial Software Type";
		private const string KEY_LICENSE_CHANGE = "License Change";
		private const string KEY_SLM_ATTRIBUTE = "SLM Attribute";
		private const string KEY_SINGLE_VOLUME_LICENSE = "Single/Volume License";
		private const string KEY_MAINTENANCE = "Software Maintenance";
		private const string KEY_CONCURRENT_USERS = "Concurrent Users";
		private const string KEY_SERIALNUMBER = "Serial Number";
		private const string KEY_FEATURE = "Feature";
		private const string KEY_TANKS = "Tanks";
		private const string KEY_LICENSEE = "Licensee";
		private const string KEY_INSTALLATION_VARIANT = "Installation Variant";
		private const string KEY_SOFTWARE_ID = "Software-ID";
		private const string KEY_REGISTRANT = "Registrant";

		/// <summary>
		/// Every property is filled here and has a private setter, so an instance does not change
		/// after construction.
		/// </summary>
		public LicenseExtendedData(IDictionary<string, string> extendedData) {
			TransformExtendedData(extendedData);
		}
		public string LicenseChange { get; private set; }
		public string SlmAttribute { get; private set; }
		public string LicenseType { get; private set; }
		public string ConcurrentUser { get; private set; }
		public string Serialnumber { get; private set; }
		public string Feature { get; private set; }
		public string Tanks { get; private set; }
		public string Licensee { get; private set; }
		public string Registrant { get; private set; }
		public string SoftwareId { get; private set; }
		public EPDLicenseClass LicenseClass { get; private set; }
		public EPDUsageRights UsageRights { get; private set; }
		public EPDSoftwareUsagePeriod Usageperiod { get; private set; }
		public EPDSoftwareUserClass UserClass { get; private set; }
		public EPDFinancialSoftwareType FinancialSoftwareType { get; private set; }
		public EPDSoftwareMaintenance Maintenance { get; private set; }
		public EPDInstallationVariant InstallationVariant { get; private set; }

		/// <summary>
		/// A null dictionary leaves every property null, Tanks included. Coded fields skip null or
		/// empty text, while text fields accept any value found, even an empty one.
		/// </summary>
		private void TransformExtendedData(IDictionary<string, string> extendedData) {
			if (extendedData != null) {
				string data;
				if (extendedData.TryGetValue(KEY_LICENSE_CLASS, out data) && !string.IsNullOrEmpty(data)) {
					LicenseClass = EPDLicenseClass.ById(int.Parse(data));
				}

				// For example, "2" under Usage Rights gives EPDUsageRights.PRODUCTIVE, "9" gives
				// null, and "two" makes int.Parse throw, which aborts construction.
				if (extendedData.TryGetValue(KEY_USAGE_RIGHTS, out data) && !string.IsNullOrEmpty(data)) {
					UsageRights = EPDUsageRights.ById(int.Parse(data));
				}

				if (extendedData.TryGetValue(KEY_USAGE_PERIOD, out data) && !string.IsNullOrEmpty(data)) {
					Usageperiod = EPDSoftwareUsagePeriod.ById(int.Parse(data));
				}

				if (extendedData.TryGetValue(KEY_USER_CLASS, out data) && !string.IsNullOrEmpty(data)) {
					UserClass = EPDSoftwareUserClass.ById(int.Parse(data));
				}

				if (extendedData.TryGetValue(KEY_FINANCIAL_SOFTWARETYPE, out data) && !string.IsNullOrEmpty(data)) {
					FinancialSoftwareType = EPDFinancialSoftwareType.ById(int.Parse(data));
				}

				if (extendedData.TryGetValue(KEY_INSTALLATION_VARIANT, out data) && !string.IsNullOrEmpty(data)) {
					InstallationVariant = EPDInstallationVariant.ById(int.Parse(data));
				}

				if (extendedData.TryGetValue(KEY_LICENSE_CHANGE, out data)) {
					LicenseChange = data;
				}

				if (extendedData.TryGetValue(KEY_SLM_ATTRIBUTE, out data)) {
					SlmAttribute = data;
				}

				if (extendedData.TryGetValue(KEY_SINGLE_VOLUME_LICENSE, out data)) {
					LicenseType = data;
				}

				// Maintenance ids start at 0, so the text "0" gives NO_MAINTENACE.
				if (extendedData.TryGetValue(KEY_MAINTENANCE, out data) && !string.IsNullOrEmpty(data)) {
					Maintenance = EPDSoftwareMaintenance.ById(int.Parse(data));
				}

				if (extendedData.TryGetValue(KEY_CONCURRENT_USERS, out data)) {
					ConcurrentUser = data;
				}

				if (extendedData.TryGetValue(KEY_SERIALNUMBER, out data)) {
					Serialnumber = data;
				}

				if (extendedData.TryGetValue(KEY_FEATURE, out data)) {
					Feature = data;
				}

				// Tanks is the only field with a default: "0" when the key is missing. An empty
				// value found under the key is kept as empty.
				if (extendedData.TryGetValue(KEY_TANKS, out data)) {
					Tanks = data;
				} else {
					Tanks = "0";
				}

				if (extendedData.TryGetValue(KEY_LICENSEE, out data)) {
					Licensee = data;
				}

				if (extendedData.TryGetValue(KEY_SOFTWARE_ID, out data)) {
					SoftwareId = data;
				}

				if (extendedData.TryGetValue(KEY_REGISTRANT, out data)) {
					Registrant = data;
				}
			}
		}
	}
}
