/*
 * Declares the contract for a license and its data: identifiers, quantity and flags, usage,
 * maintenance and expiration periods, a feature map and extended protected data stored as string
 * key/value pairs. Only LicenseName and ExpirationTime can be set through this interface; every
 * other property is get-only. Extended protected data can be read as a whole dictionary, or by key
 * as a string or an int, and can be added to by key.
 */
using System;
using System.Collections.Generic;

namespace Com.Landezo.License.Dao
{
    public interface ILicense
    {
        bool IsObtainedFromServer { get; }

        uint SerialNumber { get; }

        string LicenseName { get; set; }

        long ProductCode { get; }

        long FirmCode { get; }

        IDictionary<string, string> ExtendedProtectedData { get; }

        string Text { get; }

        TimeSpan UsagePeriod { get; }

        DateTime? UsagePeriodEnd { get; }

        /// <summary>
        /// Gives the remaining usage duration twice, rounded up and rounded down; the unit is left
        /// to implementations.
        /// </summary>
        int UsagePeriodRemainingDurationRoundUp { get; }

        int UsagePeriodRemainingDurationRoundDown { get; }

        DateTime? UsagePeriodStart { get; }

        DateTime? ExpirationTime { get; set; }

        long LicenseQuantity { get; }

        LicenseQuantityFlags LicenseQuantityFlags { get; }

        DateTime? MaintenancePeriodEnd { get; }

        DateTime? MaintenancePeriodStart { get; }

        uint FeatureMap { get; }

        void AddExtendedProtectedData(string key, string value);

        string GetExtendedProtectedData(string key);

        /// <summary>
        /// Reads a value stored under the key as an int; implementations decide how a missing or
        /// non-numeric value is handled.
        /// </summary>
        int GetExtendedProtectedDataAsInt(string key);
    }
}
