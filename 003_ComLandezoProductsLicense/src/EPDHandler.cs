/*
 * Turns a license's raw extended protected data, keyed by number, into named string entries on an
 * ILicense, and maps EPD category names plus numeric ids to enum-like objects.
 * ParseExtendedProtectedData copies entry 1024 into LicenseName. It then sends each value that
 * starts with the EHOP prefix through ParseEHExtendedProtectedData, which yields a self-described
 * key and value. Any value without the prefix, or one whose parse fails, is stored under its
 * number as text. GetEPD is static and separate from this parsing path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Com.Landezo.License
{
    public class EPDHandler
    {
        private const string USAGE_RIGHTS = "Usage Rights";
        private const string SOFTWARE_USER_CLASS = "Software User Class";
        private const string SOFTWARE_USAGE_PERIOD = "Software Usage Period";
        private const string SOFTWARE_MAINTENANCE = "Software Maintenance";
        private const string INSTALLATION_VARIANT = "Installation Variant";
        private const string FINANCIAL_SOFTWARE_TYPE = "Financial Software Type";
        private const string LICENSE_CLASS = "License Class";
        private const string EXTENDED_PROTECTED_DATA_EH_PREFIX = "EHOP";
        private const int EXTENDED_PROTECTED_DATA_KEY_LENGTH = 2;
        private const int EXTENDED_PROTECTED_DATA_VALUE_LENGTH = 3;

        /// <summary>
        /// Reads in order the prefix, a two-digit key length, the key, a three-digit value length
        /// and the value. For "EHOP03abc005hello", the key length 3 gives "abc" and the value
        /// length 5 gives "hello"; a value length of 0 gives an empty value. Short or non-numeric
        /// input throws from Substring or Int32.Parse, and any text after the value is ignored.
        /// </summary>
        public string[] ParseEHExtendedProtectedData(string extendeProtectedDataValue)
        {
            int prefix = EXTENDED_PROTECTED_DATA_EH_PREFIX.Length;
            string keyLengthString = extendeProtectedDataValue.Substring(prefix, EXTENDED_PROTECTED_DATA_KEY_LENGTH);
            int keyLength = Int32.Parse(keyLengthString, CultureInfo.InvariantCulture);

            string key = extendeProtectedDataValue.Substring(prefix + EXTENDED_PROTECTED_DATA_KEY_LENGTH, keyLength);

            string valueLengthString = extendeProtectedDataValue.Substring(prefix + EXTENDED_PROTECTED_DATA_KEY_LENGTH + keyLength, EXTENDED_PROTECTED_DATA_VALUE_LENGTH);
            int valueLength = Int32.Parse(valueLengthString, CultureInfo.InvariantCulture);

            string value = string.Empty;
            if (valueLength > 0)
            {
                value = extendeProtectedDataValue.Substring(prefix + EXTENDED_PROTECTED_DATA_KEY_LENGTH + keyLength + EXTENDED_PROTECTED_DATA_VALUE_LENGTH, valueLength);
            }

            return new String[] {key, value};
        }

        public void ParseExtendedProtectedData(Dao.ILicense license, IDictionary<long, string> extendedData)
        {
            if (license != null && extendedData != null && extendedData.Count > 0)
            {
                // Entry 1024 supplies the license name, and the loop below still copies it into
                // the extended data like every other entry.
                if (extendedData.ContainsKey(1024L))
                {
                    license.LicenseName = extendedData[1024L];
                }

                foreach (KeyValuePair<long, string> entry in extendedData)
                {
                    if (entry.Value != null && entry.Value.StartsWith(EXTENDED_PROTECTED_DATA_EH_PREFIX))
                    {
                        try
                        {
                            string[] splittedEntry = ParseEHExtendedProtectedData(entry.Value);
                            if (splittedEntry != null)
                            {
                                license.AddExtendedProtectedData(splittedEntry[0], splittedEntry[1]);
                            }
                        }
                        catch (Exception)
                        {
                            // A failed parse, or a throw from the first AddExtendedProtectedData
                            // call, stores the raw value under its numeric key written as text,
                            // for example "7" for key 7.
                            license.AddExtendedProtectedData(entry.Key.ToString(CultureInfo.InvariantCulture), entry.Value);
                        }
                    }
                    else
                    {
                        license.AddExtendedProtectedData(entry.Key.ToString(CultureInfo.InvariantCulture), entry.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the enum type by an exact, case-sensitive match on the category name, then looks
        /// up index in it. Unknown names give null, and the usage-period category also accepts the
        /// spelling "Software Usage Periode".
        /// </summary>
        public static IEPDEnum GetEPD(string key, int index)
        {
            if (LICENSE_CLASS.Equals(key))
            {
                return EPDLicenseClass.ById(index);
            }
            else if (FINANCIAL_SOFTWARE_TYPE.Equals(key))
            {
                return EPDFinancialSoftwareType.ById(index);
            }
            else if (INSTALLATION_VARIANT.Equals(key))
            {
                return EPDInstallationVariant.ById(index);
            }
            else if (SOFTWARE_MAINTENANCE.Equals(key))
            {
                return EPDSoftwareMaintenance.ById(index);
            }
            else if (SOFTWARE_USAGE_PERIOD.Equals(key) || "Software Usage Periode".Equals(key))
            {
                return EPDSoftwareUsagePeriod.ById(index);
            }
            else if (SOFTWARE_USER_CLASS.Equals(key))
            {
                return EPDSoftwareUserClass.ById(index);
            }
            else if (USAGE_RIGHTS.Equals(key))
            {
                return EPDUsageRights.ById(index);
            }

            return null;
        }
    }
}
