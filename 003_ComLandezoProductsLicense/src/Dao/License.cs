/*
 * Holds one license's identity, validity periods, quantity and extended protected data as a
 * mutable record. The firm and product codes are set once by the constructor; everything else is
 * filled in through setters and AddExtendedProtectedData after construction. Extended data is a
 * string dictionary, created on first add, and is read back through GetExtendedProtectedData and
 * its int variant. The usage-period end and the remaining-day properties are computed on each read
 * from UsagePeriodStart, UsagePeriod and the current clock.
 */
using System;
using System.Collections.Generic;

namespace Com.Landezo.License.Dao
{
    public class License : ILicense
    {
        public const int PRODUCT_LINE_FULL_VERSION = 1;
        public const int PRODUCT_LINE_DEMO_TRAIL = 2;

        public const int SOFTWARE_PURPOSE_UNKONWN = 0;
        public const int SOFTWARE_PURPOSE_COMMERCIAL_AT_CUSTOEMR = 1;
        public const int SOFTWARE_PURPOSE_FREEWARE_AT_CUSTOEMR = 2;
        public const int SOFTWARE_PURPOSE_COMMERCIAL_INTERNAL_CENTRAL = 3;
        public const int SOFTWARE_PURPOSE_COMMERCIAL_INTERNAL_LOCAL = 4;
        public const int SOFTWARE_PURPOSE_COMMERCIAL_NOT_FOR_RESALE_PARTNER = 5;
        public const int SOFTWARE_PURPOSE_COMMERCIAL_INTERNAL_FREEWARE = 6;

        public const string EXTENDED_PROTECTED_DATA_SOFTWARE_PURPOSE = "SW Purpose";
        public const string EXTENDED_PROTECTED_DATA_CONCURRENT_USERS = "Concurrent Users";
        public const string EXTENDED_PROTECTED_DATA_ASSET_TAGS = "Asset Tags";
        public const string EXTENDED_PROTECTED_DATA_LICENSEE = "Licensee";
        public const string EXTENDED_PROTECTED_DATA_SERIAL_NUMBER = "Serialnumber";
        public const string EXTENDED_PROTECTED_DATA_PRODUCT_CHARACTERISTICS = "Product Characteristics";

        /// <summary>
        /// This is 86,400,000 ms, so dividing a millisecond difference by it gives days as a
        /// fraction; for example, 129,600,000 ms is 1.5 days.
        /// </summary>
        private const long MILLIS_PER_DAY = 24 * 60 * 60 * 1000;

        /// <summary>
        /// Firm and product codes are fixed here because their setters are private, so they cannot
        /// change after construction.
        /// </summary>
        public License(long firmCode, long productCode)
        {
            this.FirmCode = firmCode;
            this.ProductCode = productCode;
        }

        public bool IsObtainedFromServer { get; set; }

        public uint SerialNumber
        {
            get;
            set;
        }

        public string LicenseName
        {
            get;
            set;
        }

        public long ProductCode { get; private set; }

        public long FirmCode { get; private set; }

        public IDictionary<string, string> ExtendedProtectedData
        {
            get;
            set;
        }

        /// <summary>
        /// Creates the dictionary on first use. Dictionary.Add throws ArgumentException when the
        /// key is already present, so each key can be added only once unless the dictionary is
        /// replaced through the public setter.
        /// </summary>
        public void AddExtendedProtectedData(string key, string value)
        {
            if (this.ExtendedProtectedData == null)
            {
                this.ExtendedProtectedData = new Dictionary<string, string>();
            }

            this.ExtendedProtectedData.Add(key, value);
        }

        public string Text
        {
            get
            {
                return this.LicenseName;
            }
        }

        public DateTime? ExpirationTime
        {
            get;
            set;
        }

        public TimeSpan UsagePeriod
        {
            get;
            set;
        }

        public DateTime? UsagePeriodStart
        {
            get;
            set;
        }

        public long LicenseQuantity
        {
            get;
            internal set;
        }

        public LicenseQuantityFlags LicenseQuantityFlags
        {
            get;
            internal set;
        }

        /// <summary>
        /// Returns null only when no dictionary exists; once a dictionary exists, a missing key
        /// makes the indexer throw KeyNotFoundException instead of returning null.
        /// </summary>
        public string GetExtendedProtectedData(string key)
        {
            if (this.ExtendedProtectedData != null)
            {
                return this.ExtendedProtectedData[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Trims the text before parsing, so " 42 " gives 42. Returns -1 when there is no
        /// dictionary or the text is not an int, so this result cannot be told apart from a stored
        /// value of -1.
        /// </summary>
        public int GetExtendedProtectedDataAsInt(string key)
        {
            string value = this.GetExtendedProtectedData(key);
            int result;
            if (value != null && Int32.TryParse(value.Trim(), out result))
            {
                return result;
            }
            else
            {
                return -1;
            }
        }

        public DateTime? MaintenancePeriodEnd { get; set; }

        public DateTime? MaintenancePeriodStart { get; set; }

        public UInt32 FeatureMap { get; set; }

        /// <summary>
        /// Start plus UsagePeriod, and null whenever UsagePeriodStart is null; for example, a start
        /// at noon plus a 30-day period ends at noon thirty days later.
        /// </summary>
        public DateTime? UsagePeriodEnd
        {
            get
            {
                DateTime? end = null;
                if (this.UsagePeriodStart != null)
                {
                    end = this.UsagePeriodStart.Value.Add(this.UsagePeriod);
                }
                return end;
            }
        }

        public int UsagePeriodRemainingDurationRoundUp
        {
            get
            {
                return this.GetUsagePeriodRemainingDuration(true);
            }
        }
        public int UsagePeriodRemainingDurationRoundDown
        {
            get
            {
                return this.GetUsagePeriodRemainingDuration(false);
            }
        }

        public override string ToString()
        {
            return "License [productName=" 
                + this.LicenseName + ", productCode="
                + this.ProductCode + ", firmCode=" 
                + this.FirmCode + "]";
        }

        /// <summary>
        /// Returns the whole days left until UsagePeriodEnd, measured from local DateTime.Now. It
        /// gives int.MaxValue when there is no end because no start is set, and -1 when the end is
        /// now or already past. With 1.5 days left, rounding up gives 2 and rounding down gives 1;
        /// with 0.2 days left, they give 1 and 0.
        /// </summary>
        private int GetUsagePeriodRemainingDuration(bool roundUp)
        {
            int usagePeriod = -1;

            if (this.UsagePeriodEnd != null)
            {
                DateTime end = this.UsagePeriodEnd.Value;

                DateTime now = DateTime.Now;

                double diff = (end - now).TotalMilliseconds;

                if (diff > 0)
                {
                    double remainingDuration;

                    if (roundUp)
                    {
                        remainingDuration = Math.Ceiling(diff / MILLIS_PER_DAY);
                    }
                    else
                    {
                        remainingDuration = Math.Floor(diff / MILLIS_PER_DAY);
                    }

                    usagePeriod = (int) remainingDuration;
                }
            }
            else
            {
                usagePeriod = int.MaxValue;
            }

            return usagePeriod;
        }
    }
}
