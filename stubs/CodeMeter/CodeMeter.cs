// Stand-in for the Wibu CodeMeter .NET API (namespace CodeMeter), used by 003 Com.Landezo.License.
// No CodeMeter runtime, dongle or licence server exists here: every access finds no container and
// no licence, always, and nothing in this file can be made to grant one.
using System;

namespace CodeMeter
{
    /// <summary>
    /// Imitates the CodeMeter API types and its Api entry class so callers run without a CodeMeter
    /// runtime. Each access, each call on a handle and each server search fails and writes its
    /// error into the one shared _lastError. CmGetLastErrorCode2 and CmGetLastErrorText then report
    /// that error.
    /// </summary>
    public enum ErrorCodes2 : uint
    {
        NoError = 0,
        InvalidHandle = 1,
        BoxNotFound = 2,
        NoServerFound = 3,
        UpdateAlreadyInstalled = 4,
        UpdateAlreadyUpToDate = 5,
        ExtProtectedDataNotFound = 6
    }

    public enum CmAccessOption : uint { CmAccessLocal = 0, CmAccessLan = 1, CmAccessLocalLan = 2 }

    public enum CmActLicenseControlOption { Activate, TransToken, Remove }

    public enum CmExecuteRemoteUpdateOption { InfoOnly, Update }

    public enum CmGetContextFileOption { Full }

    public enum CmGetBoxesOption { NonOpeningTypes }

    public enum CmGetBoxContentsOption { ProductCode }

    public enum CmGetInfoOption { CmActLicenseInfo2, ReadProtectedData, LocalInfo, UserDataExt, FloatingLicense }

    public enum CmCryptOption { ActivationCmCrypt }

    [Flags]
    public enum CmGetServersOption { General = 0, ReturnNames = 1 }

    /// <summary>A handle of an opened access; the stand-in never hands one out.</summary>
    public sealed class HCMSysEntry
    {
        private HCMSysEntry() { }
    }

    public class CmAccess
    {
        [Flags]
        public enum Option : uint { NoUserLimit = 1, UserLimit = 2, Force = 4, SubSystem = 8 }
    }

    public class CmCredential
    {
        public string UserDefinedText { get; set; }
    }

    public class CmAccess2
    {
        public CmAccess.Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint FeatureCode { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public string Servername { get; set; }
        public CmCredential Credential { get; set; } = new CmCredential();
    }

    public class CmActActivation
    {
        public string InstallationId { get; set; }
    }

    public class CmFas { }

    public class CmBoxInfo
    {
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
    }

    public class CmActProductDescription
    {
        public uint ProductCode { get; set; }
        public uint FeatureMask { get; set; }
    }

    public class CmActLicenseInfo2
    {
        public string CmActId { get; set; }
        public uint FirmCode { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public long TelephoneId { get; set; }
        public CmActProductDescription[] ProductDescriptions { get; set; }
    }

    /// <summary>A CodeMeter time: seconds since 1 January 2000, UTC.</summary>
    public class CmTime
    {
        public uint SecondsSince01_01_2000 { get; set; }

        public DateTime GetDateTime()
        {
            return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(SecondsSince01_01_2000);
        }
    }

    public class CmBoxEntry2
    {
        public uint ProductCode { get; set; }
        public uint FeatureMap { get; set; }
        public string FirmItemText { get; set; }
        public CmTime ExpirationTime { get; set; }
        public CmTime UsagePeriodStartTime { get; set; }
        public uint UsagePeriodLifeTime { get; set; }
        public uint LicenseQuantity { get; set; }
        public uint LicenseQuantityFlags { get; set; }
        public CmTime MaintenancePeriodStart { get; set; }
        public CmTime MaintenancePeriodEnd { get; set; }
    }

    public class CmCommunication
    {
        [Flags]
        public enum ServerFeatureFlags : uint { None = 0, AccessOverLan = 1, LocalProxy = 2 }

        public ServerFeatureFlags ServerFeatures { get; set; }
        public string IpV4Address { get; set; }
    }

    public class CmEntryData
    {
        public uint Ctrl { get; set; }
        public byte[] Data { get; set; }
    }

    public class CmBaseCrypt
    {
        [Flags]
        public enum Option : uint { Encrypt = 1, Synchronous = 2 }

        [Flags]
        public enum EncryptionCodeOption : uint { CmCrypt1 = 1, FirstTransform0123456789ABCDEF = 2, FirstTransformDesECB = 4, FirstTransformBcd = 8 }

        public Option Ctrl { get; set; }
        public EncryptionCodeOption EncryptionCodeOptions { get; set; }
    }

    public class CmCrypt
    {
        public CmBaseCrypt BaseCrypt { get; set; }
        public byte[] InitKey { get; set; }
    }

    /// <summary>
    /// The API entry points. No runtime answers: an access finds no container (locally) or no server
    /// (over the network) and returns null; every call on a handle fails as on an invalid handle.
    /// </summary>
    public class Api
    {
        private ErrorCodes2 _lastError = ErrorCodes2.NoError;

        /// <summary>
        /// Unlike CodeMeter, which returns a handle when a container or server answers, this stub
        /// always returns null. It records BoxNotFound for a local access and NoServerFound for any
        /// other option.
        /// </summary>
        public HCMSysEntry CmAccess2(uint accessOption, CmAccess2 access)
        {
            _lastError = accessOption == (uint)CmAccessOption.CmAccessLocal ? ErrorCodes2.BoxNotFound : ErrorCodes2.NoServerFound;
            return null;
        }

        public void CmRelease(HCMSysEntry handle)
        {
            _lastError = handle == null ? ErrorCodes2.InvalidHandle : ErrorCodes2.NoError;
        }

        public ErrorCodes2 CmGetLastErrorCode2()
        {
            return _lastError;
        }

        public string CmGetLastErrorText()
        {
            switch (_lastError)
            {
                case ErrorCodes2.NoError: return "No error.";
                case ErrorCodes2.BoxNotFound: return "No CodeMeter container found (no CodeMeter runtime on this machine).";
                case ErrorCodes2.NoServerFound: return "No CodeMeter licence server found.";
                default: return "The handle is invalid.";
            }
        }

        public CmBoxInfo[] CmGetBoxes(HCMSysEntry handle, CmGetBoxesOption option)
        {
            return Fail(new CmBoxInfo[0]);
        }

        public CmBoxEntry2[] CmGetBoxContents2(HCMSysEntry handle, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box)
        {
            return Fail<CmBoxEntry2[]>(null);
        }

        public object CmGetInfo(HCMSysEntry handle, CmGetInfoOption option)
        {
            return Fail<object>(null);
        }

        public bool CmActLicenseControl(HCMSysEntry handle, CmActLicenseControlOption option, CmActActivation activation, out CmActActivation activationInfo)
        {
            activationInfo = null;
            return Fail(false);
        }

        public bool CmActLicenseControl(HCMSysEntry handle, CmActLicenseControlOption option, byte[] activationKey)
        {
            return Fail(false);
        }

        public bool CmActLicenseControl(HCMSysEntry handle, CmActLicenseControlOption option, int count)
        {
            return Fail(false);
        }

        public bool CmExecuteRemoteUpdate(HCMSysEntry handle, CmExecuteRemoteUpdateOption option, byte[] updateBuffer, byte[] additionalData, out CmFas[] fasInfo)
        {
            fasInfo = new CmFas[0];
            return Fail(false);
        }

        public bool CmGetRemoteContext(HCMSysEntry handle, string file, CmGetContextFileOption option, uint[] firmCodes)
        {
            return Fail(false);
        }

        public bool CmSetCertifiedTimeUpdate(HCMSysEntry handle, string timeServer)
        {
            return Fail(false);
        }

        public bool CmCrypt(HCMSysEntry handle, CmCryptOption option, CmCrypt crypt, byte[] buffer)
        {
            return Fail(false);
        }

        /// <summary>
        /// Always returns an empty list and records NoServerFound, where CodeMeter lists the
        /// servers it finds.
        /// </summary>
        public string[] CmGetServers(CmGetServersOption option)
        {
            _lastError = ErrorCodes2.NoServerFound;
            return new string[0];
        }

        /// <summary>
        /// Records InvalidHandle whatever handle was passed, so a later CmGetLastErrorText call
        /// gives the invalid-handle text; CodeMeter would report the actual cause.
        /// </summary>
        private T Fail<T>(T result)
        {
            _lastError = ErrorCodes2.InvalidHandle;
            return result;
        }
    }
}
